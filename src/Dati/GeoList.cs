/*
 * Top level of a nested results, geometry, location, lat/lng structure of LocationResult entries.
 */
using System.Collections.Generic;

namespace Mitch.Dati
{
    public class GeoList
    {
        public List<LocationResult> results { get; set; }
    }
}
