// Stand-in for Xamarin.Forms (type converters and value conversion for XAML strings and bindings), written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    /// <summary>
    /// ConvertFromInvariantString is abstract here and the class has no other members, so every
    /// converter must override it. In Xamarin.Forms it is virtual, and the class also offers
    /// CanConvertFrom.
    /// </summary>
    public abstract class TypeConverter
    {
        public abstract object ConvertFromInvariantString(string value);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) { ConverterTypeName = type.AssemblyQualifiedName; ConverterType = type; }
        public string ConverterTypeName { get; }
        internal Type ConverterType { get; }
    }

    /// <summary>Font sizes: a number, or a NamedSize name ("Large") turned into points by Device.GetNamedSize.</summary>
    public sealed class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            value = value?.Trim();
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var size)) return size;
            if (value != null && Enum.TryParse(value, true, out NamedSize named)) return Device.GetNamedSize(named, typeof(Label));
            throw new InvalidOperationException($"Cannot convert \"{value}\" into a font size.");
        }
    }

    public sealed class Keyboard
    {
        readonly string name;
        Keyboard(string name) { this.name = name; }

        /// <summary>
        /// This stub has only these four keyboards. Xamarin.Forms also has Chat, Text, Url and
        /// Plain, and Keyboard.Create for keyboards built from flags.
        /// </summary>
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");

        /// <summary>
        /// Names must match exactly, so "Text", "Url" or "Keyboard.Email" throw here. The
        /// Xamarin.Forms keyboard converter also accepts a name with a "Keyboard." prefix.
        /// </summary>
        internal static Keyboard FromName(string name)
        {
            switch (name?.Trim())
            {
                case "Default": return Default;
                case "Email": return Email;
                case "Numeric": return Numeric;
                case "Telephone": return Telephone;
                default: throw new InvalidOperationException($"Cannot convert \"{name}\" into a Keyboard.");
            }
        }

        public override string ToString() => name;
    }

    /// <summary>Conversions shared by SetValue, bindings and the XAML loader.</summary>
    internal static class ValueConverter
    {
        /// <summary>
        /// Only these ten colour names are known, so any other name fails to convert.
        /// Xamarin.Forms' colour converter accepts every named Color field, such as Orange or
        /// Purple.
        /// </summary>
        static readonly Dictionary<string, Color> NamedColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
        {
            ["Default"] = Color.Default, ["Transparent"] = Color.Transparent, ["Black"] = Color.Black, ["White"] = Color.White,
            ["LightBlue"] = Color.FromHex("#ADD8E6"), ["Red"] = Color.FromHex("#FF0000"), ["Green"] = Color.FromHex("#008000"),
            ["Blue"] = Color.FromHex("#0000FF"), ["Gray"] = Color.FromHex("#808080"), ["LightGray"] = Color.FromHex("#D3D3D3"),
        };

        public static object Convert(object value, Type type)
            => TryConvert(value, type, out var result) ? result
                : throw new InvalidOperationException($"Cannot convert '{value}' ({value?.GetType().Name}) into {type.Name}.");

        public static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (type == null || type == typeof(object)) return true;
            if (value == null)
            {
                result = type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
                return true;
            }
            if (type.IsInstanceOfType(value)) return true;
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return TryConvert(value, underlying, out result);

            var op = FindImplicit(type, value.GetType(), type) ?? FindImplicit(value.GetType(), value.GetType(), type);
            if (op != null) { result = op.Invoke(null, new[] { value }); return true; }

            if (value is string s)
            {
                try { result = FromString(s, type); return true; }
                catch (Exception) { return false; }
            }
            if (type == typeof(string)) { result = System.Convert.ToString(value, CultureInfo.CurrentCulture); return true; }
            if (type.IsEnum)
            {
                try { result = Enum.ToObject(type, value); return true; } catch (Exception) { return false; }
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                try { result = System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture); return true; }
                catch (Exception) { return false; }
            }
            return false;
        }

        static MethodInfo FindImplicit(Type owner, Type from, Type to)
            => owner.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m =>
                m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters().Length == 1
                && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

        /// <summary>Turns a XAML attribute string into a value of the given type.</summary>
        public static object FromString(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return string.IsNullOrEmpty(text) ? null : FromString(text, underlying);
            var s = text.Trim();
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return ParseEnum(s, type);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(double)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(int)) return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (type == typeof(long)) return long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (type == typeof(decimal)) return decimal.Parse(s, NumberStyles.Number, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (type == typeof(Color)) return ParseColor(s);
            if (type == typeof(Thickness)) return ParseThickness(s);
            if (type == typeof(LayoutOptions)) return ParseLayoutOptions(s);
            if (type == typeof(GridLength)) return ParseGridLength(s);
            if (type == typeof(Keyboard)) return Keyboard.FromName(s);
            if (type == typeof(Rectangle))
            {
                var n = Numbers(s);
                return new Rectangle(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(ImageSource)) return (ImageSource)s;
            if (type == typeof(WebViewSource)) return (WebViewSource)s;
            var op = FindImplicit(type, typeof(string), type);
            if (op != null) return op.Invoke(null, new object[] { text });
            if (typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            throw new InvalidOperationException($"Cannot convert \"{text}\" into {type.Name}.");
        }

        static object ParseEnum(string s, Type type)
        {
            // flags are written "Bold,Italic" or "Bold|Italic"
            var joined = string.Join(",", s.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()));
            return Enum.Parse(type, joined, true);
        }

        static double[] Numbers(string s)
            => s.Split(',').Select(x => double.Parse(x.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();

        static Color ParseColor(string s)
        {
            if (s.StartsWith("#")) return Color.FromHex(s);
            if (NamedColors.TryGetValue(s.StartsWith("Color.") ? s.Substring(6) : s, out var c)) return c;
            throw new InvalidOperationException($"Cannot convert \"{s}\" into a Color.");
        }

        static Thickness ParseThickness(string s)
        {
            var n = Numbers(s);
            switch (n.Length)
            {
                case 1: return new Thickness(n[0]);
                case 2: return new Thickness(n[0], n[1]);
                case 4: return new Thickness(n[0], n[1], n[2], n[3]);
                default: throw new InvalidOperationException($"Cannot convert \"{s}\" into a Thickness.");
            }
        }

        static LayoutOptions ParseLayoutOptions(string s)
        {
            if (s.StartsWith("LayoutOptions.")) s = s.Substring(14);
            var field = typeof(LayoutOptions).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field == null) throw new InvalidOperationException($"Cannot convert \"{s}\" into LayoutOptions.");
            return (LayoutOptions)field.GetValue(null);
        }

        static GridLength ParseGridLength(string s)
        {
            if (string.Equals(s, "Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (s == "*") return GridLength.Star;
            if (s.EndsWith("*"))
                return new GridLength(double.Parse(s.Substring(0, s.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
        }
    }
}
