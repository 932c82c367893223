// Stand-in for Xamarin.Essentials' SecureStorage, written for this project. The phone's keychain is not
// here: values are kept in SecureStorage.json in the local storage folder of the PCLStorage stand-in.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        static string FilePath => Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "SecureStorage.json");
    }
}
