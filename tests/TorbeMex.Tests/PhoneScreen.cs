using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GALNONIX.Mobile.Shared;
using PhoneDevice = TorbeMex.Phone.Phone;

namespace TorbeMex.Tests
{
    // Starts the app as the phone does, on fresh storage, and finds elements on its screen by their text.
    public sealed class PhoneScreen
    {
        // storage: the folder of an earlier start, to start the app again on what it stored
        public PhoneScreen(EnvironmentType environment, Uri api = null, string storage = null)
        {
            // Each start gets its own empty folder unless an earlier one is passed, so no start
            // sees what another test stored. "N" gives 32 hex digits with no dashes.
            Storage = storage ?? Path.Combine(Path.GetTempPath(), "torbemex-" + Guid.NewGuid().ToString("N"));
            // Both variables are set before Start so the app reads them as it starts. A null api
            // removes the variable.
            Environment.SetEnvironmentVariable("TORBEMEX_API_URI", api?.ToString());
            Environment.SetEnvironmentVariable("TORBEMEX_STORAGE", Storage);
            Phone = PhoneDevice.Start(environment);
            Text = Phone.Screen();
        }

        // a new start in Dev, past the intro, logged in with the email and password
        public static PhoneScreen LogIn(Uri api, string email, string password = "Passw0rd!")
        {
            var phone = new PhoneScreen(EnvironmentType.Dev, api);
            phone.Do("tap", "(Skip)");
            phone.Do("type", "(Email)", email);
            phone.Do("type", "(Password)", password);
            phone.Do("tap", "(Log In)");
            return phone;
        }

        // a new start in Dev, logged in, past the prompts that the account's first login shows, on the home page
        public static PhoneScreen Home(Uri api, string email)
        {
            var phone = LogIn(api, email);
            // The prompts are checked in this order, and Text is updated after each tap. The Touch
            // ID prompt is the only one dismissed with "Later".
            foreach (var prompt in new[] { "== Email Confirmation ==", "== Activate Touch ID ==", "== Enable Push Notifications ==" })
                if (phone.Text.Contains(prompt))
                    phone.Do("tap", prompt.Contains("Touch") ? "[ Later ]" : "[ Skip ]");
            return phone;
        }

        public PhoneDevice Phone { get; }

        public string Storage { get; }

        public string Text { get; private set; }

        /// <summary>
        /// Text is always the screen as it stands after the last command.
        /// </summary>
        public string Do(string command) => Text = Phone.Do(command);

        // "tap", "type" or "pick" on the first numbered line that holds the text (after the line that holds "after")
        public string Do(string verb, string lineText, string argument = null, string after = null)
        {
            // SkipWhile keeps the line holding "after", so that line can match too. Only lines
            // starting with "[" are elements.
            var line = Text.Split('\n').SkipWhile(l => after != null && !l.Contains(after)).FirstOrDefault(l => l.StartsWith("[") && l.Contains(lineText))
                ?? throw new InvalidOperationException($"No element '{lineText}' on the screen:\n{Text}");
            // "[12] Entry ..." gives "12". Trim drops the trailing space when there is no
            // argument, giving "tap 12".
            var number = Regex.Match(line, @"^\[(\d+)\]").Groups[1].Value;
            return Do($"{verb} {number} {argument}".Trim());
        }
    }
}
