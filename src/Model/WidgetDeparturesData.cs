/*
 * Holds the stops chosen for a departures widget and the departure boards fetched for them, and
 * computes from those two collections the values the widget needs. It provides a comma-joined ID
 * list of enabled stops for a request, the chosen transports, the departures that match those
 * transports sorted by time, and a display name. Each derived property is recomputed from Stations
 * and Boards on every read; none is cached. Only replacing Stations or Boards raises a property
 * change, not edits inside them.
 */
using myDepartures.Model_HereAPI2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace myDepartures.Model
{
    public class WidgetDeparturesData : WidgetBaseData
    {
        private ObservableCollection<Station> stations;
        private ObservableCollection<Board> boards;

        /// <summary>
        /// Joins Place.Id of enabled stations in collection order, e.g. enabled IDs "a" and "c"
        /// give "a,c"; none enabled gives an empty string. Any exception, such as a null Stations
        /// or Place, is reported to App Center Crashes and also yields an empty string.
        /// </summary>
        public string StopIds
        {
            get
            {
                try
                {
                    List<string> tmp = new List<string>();
                    Stations.Where(x => x.IsEnbledOnWidget).ToList().ForEach(o => tmp.Add(o.Place.Id));
                    return String.Join(",", tmp);
                }
                catch (Exception e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                }
                return String.Empty;
            }
        }

        public ObservableCollection<Station> Stations
        {
            get => stations; set
            {
                stations = value;
                RaisePropertyChanged(nameof(Stations));
            }
        }

        public ObservableCollection<Board> Boards
        {
            get => boards; set
            {
                boards = value;
                RaisePropertyChanged(nameof(Boards));
            }
        }

        /// <summary>
        /// Keeps boards with at least one departure whose headsign differs from the board's place
        /// name, so a board where every headsign equals the stop name, or with no departures at
        /// all, is dropped.
        /// </summary>
        public List<Board> BoardsFiltered
        {
            get
            {
                var responses = Boards.Where(x => x.Departures.Any(o => o.Transport?.Headsign != x.Place?.Name));
                return responses?.ToList();
            }
        }

        /// <summary>
        /// Lists the transports flagged on the widget within stations that are themselves enabled.
        /// Each entry carries its station's Place.Id so departures can be found on that station's
        /// board.
        /// </summary>
        public List<TransportIdentifier> RequestedTransport
        {
            get
            {
                List<TransportIdentifier> tmp = new List<TransportIdentifier>();
                foreach (var station in Stations)
                {
                    if (station.IsEnbledOnWidget)
                    {
                        foreach (var transport in station.Transports)
                        {
                            if (transport.IsEnbledOnWidget)
                                tmp.Add(new TransportIdentifier()
                                {
                                    Headsign = transport.Headsign,
                                    Mode = transport.Mode,
                                    ModesSimple = transport.SimpleMode,
                                    Name = transport.Name,
                                    StationID = station.Place.Id,
                                    Color = transport.Color
                                });
                        }
                    }
                }
                return tmp;
            }
        }

        /// <summary>
        /// Same as RequestedTransport but takes every transport of an enabled station, ignoring the
        /// transport's own flag.
        /// </summary>
        public List<TransportIdentifier> AllTransport
        {
            get
            {
                List<TransportIdentifier> tmp = new List<TransportIdentifier>();
                foreach (var station in Stations)
                {
                    if (station.IsEnbledOnWidget)
                    {
                        foreach (var transport in station.Transports)
                        {
                            tmp.Add(new TransportIdentifier()
                            {
                                Headsign = transport.Headsign,
                                Mode = transport.Mode,
                                ModesSimple = transport.SimpleMode,
                                Name = transport.Name,
                                StationID = station.Place.Id,
                                Color = transport.Color
                            });
                        }

                    }
                }
                return tmp;
            }
        }

        /// <summary>
        /// For each requested transport, takes the first board whose Place.Id contains the station
        /// ID as a substring (ID "12" also matches a board with ID "4123" if it comes first). It
        /// then keeps departures matching name, headsign, mode and color. If two entries match the
        /// same departure, it is added twice.
        /// </summary>
        public List<Departure> RequestedDepartures
        {
            get
            {
                List<Departure> result = new List<Departure>();
                var transport = RequestedTransport;

                foreach (var trans in transport)
                {
                    var place = Boards.FirstOrDefault(x => x.Place.Id.Contains(trans.StationID));
                    if (place != null)
                    {
                        var tmp = place.Departures.Where(x => x.Transport.IsSameTransport(new Transport() { Name = trans.Name, Headsign = trans.Headsign, Mode = trans.Mode, Color = trans.Color })).ToList();
                        if (tmp != null)
                        {
                            tmp.ForEach(x => result.Add(x));
                        }

                    }
                }
                if (result != null)
                {
                    // OrderBy is stable, so departures with equal Time keep the order they were
                    // gathered in.
                    result = result.OrderBy(x => x.Time).ToList();
                }
                return result;
            }
        }

        /// <summary>
        /// Same matching and sorting as RequestedDepartures, over AllTransport.
        /// </summary>
        public List<Departure> AllDepartures
        {
            get
            {
                List<Departure> result = new List<Departure>();
                var transport = AllTransport;

                foreach (var trans in transport)
                {
                    var place = Boards.FirstOrDefault(x => x.Place.Id.Contains(trans.StationID));
                    if (place != null)
                    {
                        var tmp = place.Departures.Where(x => x.Transport.IsSameTransport(new Transport() { Name = trans.Name, Headsign = trans.Headsign, Mode = trans.Mode, Color = trans.Color })).ToList();
                        if (tmp != null)
                        {
                            tmp.ForEach(x => result.Add(x));
                        }

                    }
                }
                if (result != null)
                {
                    result = result.OrderBy(x => x.Time).ToList();
                }
                return result;
            }
        }

        /// <summary>
        /// A null Stations counts as no enabled stop instead of throwing.
        /// </summary>
        public bool IsSomeStopEnabled
        {
            get
            {
                if (Stations == null)
                {
                    return false;
                }
                return Stations.Any(x => x.IsEnbledOnWidget);
            }
        }

        /// <summary>
        /// Joins enabled station names with a backslash, e.g. "Central" and "Park" give
        /// "Central\Park". A name is skipped when it already occurs as a substring of the text so
        /// far, so "Main" after "Main St" is dropped.
        /// </summary>
        public override string Name
        {
            get
            {
                string name = String.Empty;
                foreach (var item in Stations.Where(x => x.IsEnbledOnWidget))
                {
                    if (!name.Contains(item.Place.Name))
                    {
                        name += String.IsNullOrEmpty(name) ? item.Place.Name : @"\" + item.Place.Name;
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// Both collections start empty, so the derived properties can be read on a fresh instance
        /// without hitting null.
        /// </summary>
        public WidgetDeparturesData() : base()
        {
            Boards = new ObservableCollection<Board>();
            Stations = new ObservableCollection<Station>();
        }
    }
}
