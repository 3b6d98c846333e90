using GalaSoft.MvvmLight;
using myDepartures.Model_GoogleAPI;
using System;

namespace myDepartures.Model
{
    /// <summary>
    /// What every board has, departures or route: its own id, the home-screen widget it is pinned
    /// to (0 for none), the time of the last fetch (default for never), and the editor's search
    /// texts with the places they were resolved to. Changes are raised for the editors' bindings.
    /// </summary>
    public abstract class WidgetBaseData : ObservableObject
    {
        private string searchStringDeparture;
        private string searchStringArrival;
        private string searchErrorDeparture;
        private string searchErrorArrival;
        private Geometry stopDepartureLocation;
        private Geometry stopArrivalLocation;

        public string Id { get; set; } = Guid.NewGuid().ToString();

        public int WidgetID { get; set; }

        public DateTime UpdateTime { get; set; }

        public string SearchStringDeparture
        {
            get => searchStringDeparture;
            set => Set(ref searchStringDeparture, value);
        }

        public string SearchStringArrival
        {
            get => searchStringArrival;
            set => Set(ref searchStringArrival, value);
        }

        public string SearchErrorDeparture
        {
            get => searchErrorDeparture;
            set => Set(ref searchErrorDeparture, value);
        }

        public string SearchErrorArrival
        {
            get => searchErrorArrival;
            set => Set(ref searchErrorArrival, value);
        }

        public Geometry StopDepartureLocation
        {
            get => stopDepartureLocation;
            set => Set(ref stopDepartureLocation, value);
        }

        public Geometry StopArrivalLocation
        {
            get => stopArrivalLocation;
            set => Set(ref stopArrivalLocation, value);
        }

        /// <summary>
        /// Shown as the board's title; empty while the board is new.
        /// </summary>
        public virtual string Name => string.Empty;
    }
}
