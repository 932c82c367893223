/*
 * Loads a string-keyed cache of values paired with DateTimes from a local text file as JSON, on
 * top of InMemoryCache. The constructor reads the file once into the inherited cache dictionary.
 * Typed properties then read and write named entries through the inherited Get and Add. Flush
 * serializes the whole dictionary back to the same file, and within this class only Flush writes
 * the file, so property changes stay in memory until it is called.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PCLStorage;

namespace GALNONIX.Mobile.Shared.Helpers
{
    public class UnsecurePersistentCache : InMemoryCache, ICache
    {
        /// <summary>
        /// File handle opened once in the constructor; Flush overwrites its full contents.
        /// </summary>
        private readonly IFile file;

        public UnsecurePersistentCache()
        {
            // .Result blocks on the async PCLStorage calls so the cache is filled before the
            // constructor returns; OpenIfExists reuses an existing folder and file rather than
            // replacing them.
            IFolder folder = FileSystem.Current.LocalStorage.CreateFolderAsync("cache", CreationCollisionOption.OpenIfExists).Result;
            file = folder.CreateFileAsync("UnsecurePersistentCache.txt", CreationCollisionOption.OpenIfExists).Result;

            var jsonString = file.ReadAllTextAsync().Result;

            // A new, empty file reads as empty text, for which DeserializeObject returns null, so
            // the fallback supplies an empty dictionary. Values typed as object come back in
            // Json.NET's own shapes, such as long for whole numbers and JObject for objects, not
            // as their original types.
            cache = JsonConvert.DeserializeObject<Dictionary<string, Tuple<object, DateTime>>>(jsonString) 
                            ?? new Dictionary<string, Tuple<object, DateTime>>();
        }

        public virtual int? LastKnownActiveUserId
        {
            get
            {
                // The id is kept as text, so it reads back as the same type after a reload. A null
                // id is saved as the empty string that value.ToString() gives, which TryParse
                // rejects, so the getter returns null again; 42 is saved as "42" and read back as
                // 42.
                return int.TryParse(Get<string>(nameof(LastKnownActiveUserId)), out int val) ? val : default(int?);
            }
            set
            {
                Add(nameof(LastKnownActiveUserId), value.ToString(), TimeSpan.FromDays(10000));
            }
        }

        public virtual string LoginEmail
        {
            get
            {
                return Get<string>(nameof(LoginEmail));
            }
            set
            {
                Add(nameof(LoginEmail), value, TimeSpan.FromDays(10000));
            }
        }

        [Obsolete("use LoginEmail")]
        public virtual string GetLoginEmail()
        {
            // Uses the key "loginEmail", which differs in case from the property's "LoginEmail"
            // key, so the two hold separate entries.
            return Get<string>("loginEmail");
        }

        [Obsolete("use LoginEmail")]
        public virtual void SetLoginEmail(string loginEmail)
        {
            Add("loginEmail", loginEmail, TimeSpan.FromDays(10000));
        }

        public virtual Dictionary<string, DateTime> CachedFileExpirations
        {
            get
            {
                // The dictionary is stored as JSON text and parsed here. When there is no entry or
                // the text is blank, the result is an empty dictionary rather than null.
                return Deserialize<Dictionary<string, DateTime>>(nameof(CachedFileExpirations));
            }
            set
            {
                Serialize(nameof(CachedFileExpirations), value);
            }
        }

        [Obsolete("use CachedFileExpirations")]
        public virtual Dictionary<string, DateTime> GetCachedFileExpirations()
        {
            // Reads the "cachedFileExpirations" key, a separate entry from the one behind the
            // CachedFileExpirations property.
            return Get<Dictionary<string, DateTime>>("cachedFileExpirations");
        }

        [Obsolete("use CachedFileExpirations")]
        public virtual void SetCachedFileDateTimes(Dictionary<string, DateTime> cachedFileDateTimes)
        {
            // Given a 100-day lifetime, unlike the 10000 days used by the other long-lived
            // entries.
            Add("cachedFileExpirations", cachedFileDateTimes, TimeSpan.FromDays(100));
        }

        [Obsolete("use NextShowBiometricsRegistrationDateTime")]
        public virtual bool ShowBiometricsRegistration
        {
            get
            {
                // With nothing stored, the prompt defaults to shown (true).
                return Get<bool?>(nameof(ShowBiometricsRegistration)) ?? true;
            }
            set
            {
                Add(nameof(ShowBiometricsRegistration), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual DateTime? NextShowBiometricsRegistrationDateTime
        {
            get
            {
                return Get<DateTime?>(nameof(NextShowBiometricsRegistrationDateTime), DateTime.Now);
            }
            set
            {
                Add(nameof(NextShowBiometricsRegistrationDateTime), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual bool UseBiometrics
        {
            get
            {
                // A missing value reads as false.
                return Get<bool?>(nameof(UseBiometrics)).GetValueOrDefault();
            }
            set
            {
                Add(nameof(UseBiometrics), value, TimeSpan.FromDays(10000));
            }
        }

        [Obsolete("use NextShowPushNotificationRegistrationDateTime")]
        public virtual bool ShowPushNotificationRegistration
        {
            get
            {
                return Get<bool?>(nameof(ShowPushNotificationRegistration)) ?? true;
            }
            set
            {
                Add(nameof(ShowPushNotificationRegistration), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual DateTime? NextShowPushNotificationRegistrationDateTime
        {
            get
            {
                return Get<DateTime?>(nameof(NextShowPushNotificationRegistrationDateTime), DateTime.Now);
            }
            set
            {
                Add(nameof(NextShowPushNotificationRegistrationDateTime), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual DateTime? NextVerifyEmailDateTime
        {
            get
            {
                return Get<DateTime?>(nameof(NextVerifyEmailDateTime), DateTime.Now);
            }
            set
            {
                Add(nameof(NextVerifyEmailDateTime), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual bool SkipIntroPage
        {
            get
            {
                return Get<bool?>(nameof(SkipIntroPage)).GetValueOrDefault();
            }
            set
            {
                Add(nameof(SkipIntroPage), value, TimeSpan.FromDays(10000));
            }
        }

        public virtual string ActionType
        {
            get
            {
                return Get<string>(nameof(ActionType));
            }
            set
            {
                // The Action entries get a 20-minute lifetime, against 10000 days for most other
                // entries.
                Add(nameof(ActionType), value, TimeSpan.FromMinutes(20));
            }
        }

        public virtual string ActionKey
        {
            get
            {
                return Get<string>(nameof(ActionKey));
            }
            set
            {
                Add(nameof(ActionKey), value, TimeSpan.FromMinutes(20));
            }
        }

        public virtual string ActionLink
        {
            get
            {
                return Get<string>(nameof(ActionLink));
            }
            set
            {
                Add(nameof(ActionLink), value, TimeSpan.FromMinutes(20));
            }
        }

        public virtual void Flush()
        {
            // Serializes every entry together with its DateTime and replaces the file contents;
            // Wait blocks until the write completes.
            var json = JsonConvert.SerializeObject(cache);
            file.WriteAllTextAsync(json).Wait();
        }

        /// <summary>
        /// The new() constraint lets an empty T stand in when nothing is stored under the name.
        /// </summary>
        private T Deserialize<T>(string name) where T: new()
        {
            var valueString = Get<string>(name);
            if (string.IsNullOrWhiteSpace(valueString))
            {
                return new T();
            }

            return JsonConvert.DeserializeObject<T>(valueString);
        }

        private void Serialize<T>(string name, T value)
        {
            // Stores the JSON as a string entry, which Deserialize parses back into T.
            var serialized = JsonConvert.SerializeObject(value);
            Add(name, serialized, TimeSpan.FromDays(10000));
        }
    }
}
