/*
 * Reads theme assets embedded in the GALNONIX.Mobile.Shared assembly and installs its theme
 * stylesheet. Every accessor resolves a file name through GetResourceName, which prefers a
 * resource under the folder named by CurrentThemeType and falls back to the shared Assets folder.
 * The accessor then reads that resource as text, bytes, an ImageSource or a prefixed base64
 * string. Nothing is cached, so a change to CurrentThemeType affects the next lookup.
 * SetStyleSheet adds theme.css to the current Application's resources, so Application.Current must
 * exist first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.Shared
{
    public class Themer
    {
        /// <summary>
        /// When null, the typed search name contains '.Assets..', so lookups fall through to the
        /// shared folder unless some resource name ends that way.
        /// </summary>
        public virtual ThemeType? CurrentThemeType { get; set; }

        /// <summary>
        /// Reads the hex text from theme-primaryColor.txt again on every get.
        /// </summary>
        public virtual Color PrimaryColor => Color.FromHex(GetResourceText("theme-primaryColor.txt"));

        /// <exception cref="System.Exception">Could not get resource name</exception>
        public virtual string GetResourceText(string filename)
        {
            var assembly = GetAssembly();
            var resourceName = GetResourceName(filename);

            // A null or blank filename gives a null resource name, and GetManifestResourceStream
            // throws ArgumentNullException for null.
            using (var streamReader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return streamReader.ReadToEnd();
            }
        }

        /// <exception cref="Exception">Could not get resource name</exception>
        public virtual ImageSource GetImageSource(string filename)
        {
            var assembly = GetAssembly();
            var imageResourceName = GetResourceName(filename);

            return ImageSource.FromResource(imageResourceName, assembly);
        }

        /// <exception cref="Exception">Could not get resource name</exception>
        public virtual byte[] GetByteArray(string filename)
        {
            var assembly = GetAssembly();
            var resourceName = GetResourceName(filename);

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                return stream.ToByteArray();
            }
        }

        /// <exception cref="Exception">Could not get resource name</exception>
        public virtual string GetSourceString(string filename)
        {
            string sourceType = filename.GetSourceDataType();
            // The result is the prefix GetSourceDataType derives from the file name, followed by
            // the base64 of the resource bytes.
            string sourceData = Convert.ToBase64String(GetByteArray(filename));

            return sourceType + sourceData;
        }

        /// <exception cref="Exception">Failed to load stylesheet. Did you forget to set the 'Build Action' to 'EmbeddedResource'?</exception>
        public virtual void SetStyleSheet()
        {
            var assembly = GetAssembly();
            var resourceName = GetResourceName("theme.css");
            StyleSheet styleSheet;

            try
            {
                // A XamlParseException here is replaced by a plain Exception with a fixed message.
                styleSheet = StyleSheet.FromAssemblyResource(assembly, resourceName);
            }
            catch (XamlParseException)
            {
                throw new Exception("The stylesheet could not be retrieved from the assembly.");
            }

            if (styleSheet == null)
            {
                throw new Exception("The stylesheet retrieved from the assembly was null.");
            }

            Application.Current.Resources.Add(styleSheet);
        }

        /// <exception cref="Exception">The resource name could not be found.</exception>
        private string GetResourceName(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return null;
            }

            var assembly = GetAssembly();

            var manifestResourceNames = assembly.GetManifestResourceNames();

            // Matching by suffix means the root-namespace prefix of each resource name need not be
            // known; the first match in manifest order wins.
            string getResourceName(string partial)
            {
                return manifestResourceNames?.FirstOrDefault(n => n != null && n.EndsWith(partial));
            }

            // Example: with theme type T and 'logo.png', the search is for a name ending
            // '.Assets.T.logo.png', then for one ending '.Assets.logo.png'.
            string typedResourceName = $".Assets.{CurrentThemeType}.{filename}";
            string defaultResourceName = ".Assets." + filename;

            string resourceName = getResourceName(typedResourceName) ?? getResourceName(defaultResourceName);

            if (string.IsNullOrWhiteSpace(resourceName))
            {
                throw new Exception($"The resource name ending in '{filename}' could not be found in the assembly manifest resources. Searched for '{typedResourceName}' and then '{defaultResourceName}' but neither was found.");
            }

            return resourceName;
        }

        /// <exception cref="Exception">The assembly for the current application could not be found.</exception>
        static Assembly GetAssembly()
        {
            // Always loads the shared assembly by name, whichever assembly is calling Themer.
            var assemblyName = new AssemblyName("GALNONIX.Mobile.Shared");

            var assembly = Assembly.Load(assemblyName);
            if (assembly == null)
            {
                throw new Exception("The assembly for the current application could not be found.");
            }

            return assembly;
        }
    }
}
