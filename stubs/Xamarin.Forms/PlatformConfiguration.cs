// Stand-in for Xamarin.Forms (platform-specific configuration: On<iOS>(), iOSSpecific/AndroidSpecific attached properties), written for this project.
using System;

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }

    public interface IElementConfiguration<out TElement> where TElement : Element
    {
        IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
    }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    internal sealed class PlatformConfigurationRegistry<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformConfigurationRegistry(TElement element) { Element = element; }
        public TElement Element { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Xamarin.Forms.Page;

    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);

        public static IPlatformElementConfiguration<iOS, FormsElement> SetUseSafeArea(this IPlatformElementConfiguration<iOS, FormsElement> config, bool value)
        {
            config.Element.SetValue(UseSafeAreaProperty, value);
            return config;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    /// <summary>
    /// This stub's enum has only NeverAllow and AlwaysAllow, unlike Xamarin.Forms, whose
    /// MixedContentHandling also offers CompatibilityMode, so code that names that mode will not
    /// compile against it.
    /// </summary>
    public enum MixedContentHandling { NeverAllow, AlwaysAllow }

    public static class WebView
    {
        public static readonly BindableProperty MixedContentModeProperty = BindableProperty.CreateAttached("MixedContentMode", typeof(MixedContentHandling),
            typeof(WebView), MixedContentHandling.NeverAllow);
    }
}
