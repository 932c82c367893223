/*
 * Carries the success flag of a password reset request, read from the JSON key isSuccessful.
 */
using Newtonsoft.Json;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class CreatePasswordResetRequestResultModel
    {
        [JsonProperty(PropertyName = "isSuccessful")]
        public bool IsSuccessful { get; set; }
    }
}
