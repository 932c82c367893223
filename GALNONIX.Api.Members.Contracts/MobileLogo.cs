/*
 * Wraps a single logo string; it defaults to null.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class MobileLogo
    {
        public string Logo { get; set; }
    }
}
