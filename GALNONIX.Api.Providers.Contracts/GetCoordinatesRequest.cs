/*
 * Request for geographic coordinates by zip, by city and state, or by all three; each constructor
 * sets only the fields it takes. Data annotations bound the lengths and formats.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class GetCoordinatesRequest
    {
        public GetCoordinatesRequest()
        {

        }

        public GetCoordinatesRequest(string zip)
        {
            Zip = zip;
        }

        public GetCoordinatesRequest(string city, string state)
        {
            City = city;
            State = state;
        }

        public GetCoordinatesRequest(string city, string state, string zip)
        {
            City = city;
            State = state;
            Zip = zip;
        }

        // ReSharper disable once InconsistentNaming
        [StringLength(64)]
        public string City { get; set; }

        /// <summary>
        /// State must be exactly two word characters, so letters, digits or an underscore all
        /// match. A null State still passes, because these length and pattern checks ignore null.
        /// </summary>
        [StringLength(2, MinimumLength = 2)]
        [RegularExpression("^\\w{2}$")]
        public string State { get; set; }

        /// <summary>
        /// Zip must be exactly five digits; a null Zip is still valid.
        /// </summary>
        [StringLength(5, MinimumLength = 5)]
        [RegularExpression("^\\d{5}$")]
        public string Zip { get; set; }
    }
}
