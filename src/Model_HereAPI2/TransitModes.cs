/*
 * Two sets of transport modes: a detailed list of transit, flight and walking modes, and a coarse
 * five-value grouping of bus, tram, train, subway and other.
 */
namespace myDepartures.Model_HereAPI2
{
    public enum TransitModes
    {
        highSpeedTrain,
        intercityTrain,
        interRegionalTrain,
        regionalTrain,
        cityTrain,
        bus,
        ferry,
        subway,
        lightRail,
        privateBus,
        inclined,
        aerial,
        busRapid,
        monorail,
        flight,
        walk,
        other
    }
    public enum TransitModesSimple
    {
        bus,
        tram,
        train,
        subway,
        other 
    }

    
}
