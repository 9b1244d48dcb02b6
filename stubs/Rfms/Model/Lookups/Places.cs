// Stand-in for the RFMS library (Rfms.Model.Lookups): the place lists (store locations, cities, areas).
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Lookups
{
    public class Location : Record<Location>
    {
        [Key]
        public string Code { get; set; }
    }

    public class City : Record<City>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public string ZipCode { get; set; }
    }

    public class Area : Record<Area>
    {
        [Key]
        public string Code { get; set; }
    }
}
