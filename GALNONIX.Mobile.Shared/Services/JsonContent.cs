/*
 * HTTP content made by serializing any object with Newtonsoft.Json, sent as UTF-8 with an
 * application/json content type.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace GALNONIX.Mobile.Shared.Services
{
    public class JsonContent : StringContent
    {
        public JsonContent(object obj) : base(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json")
        {
        }
    }
}
