// Stand-in for Xamarin.Forms (ImageSource and its kinds), written for this project.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Forms
{
    /// <summary>Where an image comes from. ToString() tells the source ("file:...", "resource:...", "stream").</summary>
    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromResource(string resource, Assembly sourceAssembly)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));
            var assembly = sourceAssembly ?? Assembly.GetCallingAssembly();
            return new StreamImageSource(() => assembly.GetManifestResourceStream(resource), "resource:" + resource);
        }

        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource(stream, "stream");

        /// <summary>
        /// Every string becomes a file source here, so an absolute http or https address gives a
        /// FileImageSource. Xamarin.Forms turns an absolute non-file URI into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override string ToString() => "file:" + File;
    }

    public sealed class StreamImageSource : ImageSource
    {
        readonly string description;

        internal StreamImageSource(Func<Stream> stream, string description)
        {
            Stream = stream;
            this.description = description;
        }

        public Func<Stream> Stream { get; }
        public override string ToString() => description;
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => (ImageSource)value?.Trim();
    }
}
