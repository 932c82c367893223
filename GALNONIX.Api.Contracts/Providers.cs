/*
 * Data shapes for a provider directory. A position in decimal degrees sits inside a street
 * address, which can also hold a distance from a search point. Offices pair an address with phone,
 * hours and name lists. A zip, city and state place can print itself. A directory entry holds a
 * name, a URL and a primary flag.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Providers.Contracts
{
    public class Coordinates
    {
        public Coordinates() { }

        public Coordinates(decimal latitude, decimal longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        /// <summary>
        /// True only when both parts are 0, as after the parameterless constructor; (0, 5) is not
        /// zero.
        /// </summary>
        public bool IsZero => Latitude == 0 && Longitude == 0;
    }

    public class Address
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public Coordinates Coords { get; set; }
        public double? DistanceFromSearchCoords { get; set; }
    }

    public class Office
    {
        public Address Address { get; set; }
        public string Phone { get; set; }
        public string HoursOfOperation { get; set; }
        public List<string> Specialties { get; set; } = new List<string>();
        public List<string> Midlevels { get; set; } = new List<string>();
        public bool IsEffective { get; set; }
    }

    public class ZipCityState
    {
        public string Zip { get; set; }
        public string City { get; set; }
        public string State { get; set; }

        /// <summary>
        /// A blank Zip is dropped: City Springfield and State IL give "Springfield, IL", and with
        /// Zip 62701 they give "Springfield, IL 62701".
        /// </summary>
        public override string ToString() => string.IsNullOrWhiteSpace(Zip) ? $"{City}, {State}" : $"{City}, {State} {Zip}";
    }

    public class ExternalDirectory
    {
        public string Name { get; set; }
        public bool IsPrimary { get; set; }
        public string Url { get; set; }
    }

    public class ProviderSearchResult
    {
    }
}
