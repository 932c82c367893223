// Stand-in for Xamarin.Essentials' SecureStorage, written for this project. The phone's keychain is not
// here: values are kept in SecureStorage.json in the folder named by TORBEMEX_STORAGE (else a "TorbeMex"
// folder under the user's local application data), the same folder the PCLStorage stand-in uses.
using System;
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

        static string FilePath
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("TORBEMEX_STORAGE");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TorbeMex");
                }
                Directory.CreateDirectory(root);
                return Path.Combine(root, "SecureStorage.json");
            }
        }
    }
}
