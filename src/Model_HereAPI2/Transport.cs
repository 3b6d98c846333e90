using Newtonsoft.Json;
using System;

namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A line as it serves a station or a trip: its mode, short name, headsign and colour, and
    /// whether the user put it on the board.
    /// </summary>
    public class Transport
    {
        [JsonConverter(typeof(TransitModesConverter))]
        public TransitModes Mode { get; set; }

        public string Name { get; set; }

        public string Headsign { get; set; }

        public string Color { get; set; }

        public bool IsEnbledOnWidget { get; set; }

        [JsonIgnore]
        public TransitModesSimple SimpleMode
        {
            get
            {
                switch (Mode)
                {
                    case TransitModes.bus:
                    case TransitModes.privateBus:
                    case TransitModes.busRapid:
                        return TransitModesSimple.bus;
                    case TransitModes.lightRail:
                        return TransitModesSimple.tram;
                    case TransitModes.subway:
                    case TransitModes.monorail:
                        return TransitModesSimple.subway;
                    case TransitModes.highSpeedTrain:
                    case TransitModes.intercityTrain:
                    case TransitModes.interRegionalTrain:
                    case TransitModes.regionalTrain:
                    case TransitModes.cityTrain:
                        return TransitModesSimple.train;
                    default:
                        return TransitModesSimple.other;
                }
            }
        }

        /// <summary>
        /// The same line in the same direction: name, headsign and mode agree.
        /// </summary>
        public bool IsSameTransport(Transport other)
        {
            return other != null && Name == other.Name && Headsign == other.Headsign && Mode == other.Mode;
        }
    }

    /// <summary>
    /// Reads a mode by its name (or a stored number); a mode the enum does not know, such as a
    /// route's walking "pedestrian", reads as other.
    /// </summary>
    public class TransitModesConverter : JsonConverter<TransitModes>
    {
        public override TransitModes ReadJson(JsonReader reader, Type objectType, TransitModes existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Integer)
            {
                return (TransitModes)Convert.ToInt32(reader.Value);
            }
            return Enum.TryParse(reader.Value?.ToString(), true, out TransitModes mode) ? mode : TransitModes.other;
        }

        public override void WriteJson(JsonWriter writer, TransitModes value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
