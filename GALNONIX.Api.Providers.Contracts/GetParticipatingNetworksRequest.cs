/*
 * Request naming one provider number whose participating networks are looked up; the parameterless
 * constructor leaves the number null.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public class GetParticipatingNetworksRequest
    {
        public GetParticipatingNetworksRequest() { }

        public GetParticipatingNetworksRequest(string providerNumber)
        {
            ProviderNumber = providerNumber;
        }

        public string ProviderNumber { get; set; }
    }
}
