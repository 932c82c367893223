// Stand-in for Xamarin.Forms (StyleSheets.StyleSheet), written for this project.
using System.IO;
using System.Reflection;

namespace Xamarin.Forms.StyleSheets
{
    /// <summary>A CSS style sheet. Its text is kept as read; this stand-in does not apply the rules to elements.</summary>
    public sealed class StyleSheet
    {
        StyleSheet(string text) { Text = text; }

        /// <summary>The CSS text.</summary>
        public string Text { get; }

        /// <summary>Null when the assembly holds no such resource.</summary>
        public static StyleSheet FromAssemblyResource(Assembly assembly, string resourceId)
        {
            using (var stream = assembly?.GetManifestResourceStream(resourceId))
            {
                if (stream == null) return null;
                using (var reader = new StreamReader(stream)) return new StyleSheet(reader.ReadToEnd());
            }
        }
    }
}
