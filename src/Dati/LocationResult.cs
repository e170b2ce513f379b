/*
 * One entry of GeoList.results, holding its geometry.
 */
namespace Mitch.Dati
{
    public class LocationResult
    {
        public Geometry geometry { get; set; }
    }
}
