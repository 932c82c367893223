/*
 * Provider office with a flag saying whether its distance is shown.
 */
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class ProviderOfficeModel : Office
    {
        public ProviderOfficeModel() { }

        /// <summary>
        /// Copies only Address and Phone from the given office; other Office members keep their
        /// defaults.
        /// </summary>
        public ProviderOfficeModel(Office office, bool showDistance)
        {
            Address = office.Address;
            Phone = office.Phone;
            ShowDistance = showDistance;
        }

        public bool ShowDistance { get; set; }
    }
}
