using VelteNia.BDO.GoogleAPI;
using Xamarin.Forms.Maps;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// Drives a page's map: a pin on a chosen place, or the whole island of Ireland.
    /// </summary>
    public class MapControl
    {
        private static readonly Position s_irelandCentre = new Position(53.4, -7.9);

        private readonly Map _map;

        public MapControl(Map map)
        {
            _map = map;
        }

        /// <summary>
        /// Pins the place and moves the map to it; false, with the map unchanged, when there is no
        /// place.
        /// </summary>
        public bool SetupMap(GooglePlaceDetail placeDetail)
        {
            if (placeDetail == null)
            {
                return false;
            }

            var position = new Position(placeDetail.Latitude, placeDetail.Longitude);
            _map.Pins.Clear();
            _map.Pins.Add(new Pin { Type = PinType.Place, Position = position, Label = placeDetail.Name });
            _map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(1)));
            return true;
        }

        /// <summary>
        /// Clears the pins and shows the whole island.
        /// </summary>
        public void FocusOnIreland()
        {
            _map.Pins.Clear();
            _map.MoveToRegion(MapSpan.FromCenterAndRadius(s_irelandCentre, Distance.FromKilometers(250)));
        }
    }
}
