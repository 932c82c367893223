/*
 * Holds a Jwt and card bytes for SendToWallet, which returns a string.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IWalletApi
    {
        string Jwt { get; set; }

        byte[] Card { get; set; }

        string SendToWallet();
    }
}
