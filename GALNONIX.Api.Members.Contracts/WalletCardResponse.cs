/*
 * Returns card bytes and a Jwt string, with an Errors list that starts empty.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts
{
    public class WalletCardResponse
    {
        public string Jwt { get; set; }
        public byte[] Card { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }
}
