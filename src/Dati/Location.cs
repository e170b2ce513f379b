/*
 * Latitude and longitude pair, held in properties named lat and lng.
 */
namespace Mitch.Dati
{
    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
