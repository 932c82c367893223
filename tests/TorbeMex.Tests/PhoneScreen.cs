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
        public PhoneScreen(EnvironmentType environment, Uri api = null)
        {
            Environment.SetEnvironmentVariable("TORBEMEX_API_URI", api?.ToString());
            Environment.SetEnvironmentVariable("TORBEMEX_STORAGE", Path.Combine(Path.GetTempPath(), "torbemex-" + Guid.NewGuid().ToString("N")));
            Phone = PhoneDevice.Start(environment);
            Text = Phone.Screen();
        }

        public PhoneDevice Phone { get; }

        public string Text { get; private set; }

        public string Do(string command) => Text = Phone.Do(command);

        // "tap", "type" or "pick" on the first numbered line that holds all the given texts
        public string Do(string verb, string lineText, string argument = null)
        {
            var line = Text.Split('\n').FirstOrDefault(l => l.StartsWith("[") && l.Contains(lineText))
                ?? throw new InvalidOperationException($"No element '{lineText}' on the screen:\n{Text}");
            var number = Regex.Match(line, @"^\[(\d+)\]").Groups[1].Value;
            return Do($"{verb} {number} {argument}".Trim());
        }
    }
}
