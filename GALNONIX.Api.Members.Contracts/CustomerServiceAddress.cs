/*
 * Holds an address as four strings, with city, state and zip joined in one line.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class CustomerServiceAddress
    {
        public string Attn { get; set; }
        public string Name { get; set; }
        public string AddressLine { get; set; }
        public string CityStateZip { get; set; }
    }
}
