/*
 * Wraps the location object inside each result of the structure.
 */
namespace Mitch.Dati
{
    public class Geometry
    {
        public Location location { get; set; }
    }
}
