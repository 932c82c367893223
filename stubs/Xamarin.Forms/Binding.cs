// Stand-in for Xamarin.Forms (the binding engine behind {Binding} and SetBinding), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>A binding held as a value (e.g. Picker.ItemDisplayBinding). Made by {Binding} in XAML.</summary>
    public abstract class BindingBase
    {
        /// <summary>
        /// Xamarin.Forms' BindingBase carries Mode, StringFormat, FallbackValue and
        /// TargetNullValue; this one holds nothing, and mode, converter and format live on the
        /// internal BindingSpec, which has no fallback or null-target values at all.
        /// </summary>
        internal BindingBase() { }
    }

    /// <summary>What a binding asks for: a path on a source (the target's BindingContext unless Source is given).</summary>
    internal sealed class BindingSpec : BindingBase
    {
        public string Path = ".";
        public BindingMode Mode = BindingMode.Default;
        public IValueConverter Converter;
        public object ConverterParameter;
        public string StringFormat;
        public object Source;
        public bool HasSource;

        /// <summary>The value of the path on the given object, through the converter; null when it does not resolve.</summary>
        public object Evaluate(object source)
        {
            object current = HasSource ? Source : source;
            foreach (var part in PathPart.Parse(Path))
                if (!part.TryGet(current, out current) || current == null) break;
            if (Converter != null) current = Converter.Convert(current, typeof(object), ConverterParameter, CultureInfo.CurrentUICulture);
            if (StringFormat != null && current != null) current = string.Format(CultureInfo.CurrentCulture, StringFormat, current);
            return current;
        }
    }

    /// <summary>
    /// A live binding: walks the path from the source, listens to INotifyPropertyChanged on every object along it,
    /// pushes the value into the target property, and for two-way bindings writes target changes back to the source.
    /// </summary>
    internal sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindingSpec spec;
        readonly PathPart[] parts;
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> listeners =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        object leafOwner;          // the object holding the last path part, for writing back
        bool applying;

        public BindingExpression(BindableObject target, BindableProperty property, BindingSpec spec)
        {
            this.target = target;
            Property = property;
            this.spec = spec;
            parts = PathPart.Parse(spec.Path);
        }

        public BindableProperty Property { get; }

        public BindingMode RealizedMode => spec.Mode == BindingMode.Default ? Property.DefaultBindingMode : spec.Mode;

        object Source => spec.HasSource ? spec.Source
            : Property == BindableObject.BindingContextProperty ? target.InheritedBindingContext : target.BindingContext;

        public void Apply()
        {
            var mode = RealizedMode;
            Detach();
            var source = Source;
            object current = source;
            leafOwner = null;
            bool resolved = source != null;
            for (int i = 0; i < parts.Length && resolved; i++)
            {
                if (mode != BindingMode.OneTime) Listen(current, parts[i]);
                if (i == parts.Length - 1) leafOwner = current;
                resolved = parts[i].TryGet(current, out current);
                if (current == null && i < parts.Length - 1) resolved = false;
            }
            if (mode == BindingMode.OneWayToSource) { if (source != null) TargetChanged(); return; }
            object value = resolved ? current : null;
            if (resolved && spec.Converter != null)
                value = spec.Converter.Convert(value, Property.ReturnType, spec.ConverterParameter, CultureInfo.CurrentUICulture);
            if (resolved && spec.StringFormat != null && value != null)
                value = string.Format(CultureInfo.CurrentCulture, spec.StringFormat, value);
            // With no FallbackValue or TargetNullValue in this stub, a path that does not resolve
            // always yields the property's default and a resolved null stays null, whereas
            // Xamarin.Forms substitutes those values when a binding sets them.
            if (!resolved) value = Property.DefaultValue;
            if (!ValueConverter.TryConvert(value, Property.ReturnType, out var converted)) return;
            applying = true;
            try { target.SetValueCore(Property, converted, true, true); }
            finally { applying = false; }
        }

        void Listen(object obj, PathPart part)
        {
            if (!(obj is INotifyPropertyChanged npc) || part.IsSelf) return;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part.Name
                    || (part.Index != null && (e.PropertyName == "Item[]" || e.PropertyName == "Item")))
                    Apply();
            };
            // The handler is attached directly, so each source along the path keeps this
            // expression and its target alive until Detach runs, whereas Xamarin.Forms subscribes
            // through weak property-changed proxies.
            npc.PropertyChanged += handler;
            listeners.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(npc, handler));
        }

        public void Detach()
        {
            foreach (var l in listeners) l.Key.PropertyChanged -= l.Value;
            listeners.Clear();
        }

        /// <summary>The target property changed outside the binding: write it back if the mode says so.</summary>
        public void TargetChanged()
        {
            var mode = RealizedMode;
            if (applying || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)) return;
            if (leafOwner == null || parts.Length == 0 || parts[parts.Length - 1].IsSelf) return;
            var leaf = parts[parts.Length - 1];
            object value = target.GetValue(Property);
            var sourceType = leaf.MemberType(leafOwner) ?? typeof(object);
            if (spec.Converter != null)
                value = spec.Converter.ConvertBack(value, sourceType, spec.ConverterParameter, CultureInfo.CurrentUICulture);
            if (!ValueConverter.TryConvert(value, sourceType, out var converted)) return;
            applying = true;
            try { leaf.TrySet(leafOwner, converted); }
            finally { applying = false; }
        }
    }

    /// <summary>One step of a binding path: a property name, optionally followed by an indexer ("Items[0]").</summary>
    internal sealed class PathPart
    {
        public string Name;      // null for "."
        public string Index;     // indexer argument, or null
        public bool IsSelf => Name == null && Index == null;

        public static PathPart[] Parse(string path)
        {
            path = (path ?? ".").Trim();
            if (path == "." || path.Length == 0) return new[] { new PathPart() };
            var list = new List<PathPart>();
            foreach (var raw in path.Split('.'))
            {
                var piece = raw.Trim();
                if (piece.Length == 0) continue;
                int bracket = piece.IndexOf('[');
                if (bracket < 0) { list.Add(new PathPart { Name = piece }); continue; }
                if (bracket > 0) list.Add(new PathPart { Name = piece.Substring(0, bracket) });
                while (bracket >= 0)
                {
                    int close = piece.IndexOf(']', bracket);
                    list.Add(new PathPart { Index = piece.Substring(bracket + 1, close - bracket - 1).Trim() });
                    bracket = piece.IndexOf('[', close);
                }
            }
            return list.ToArray();
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            foreach (var i in type.GetInterfaces())
            {
                var p = i.GetProperty(name);
                if (p != null) return p;
            }
            return null;
        }

        PropertyInfo Indexer(Type type, out object key)
        {
            key = null;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = p.GetIndexParameters();
                if (ps.Length != 1) continue;
                if (ps[0].ParameterType == typeof(int) && int.TryParse(Index, out var i)) { key = i; return p; }
                if (ps[0].ParameterType == typeof(string)) { key = Index; return p; }
            }
            return null;
        }

        public bool TryGet(object obj, out object value)
        {
            value = null;
            if (IsSelf) { value = obj; return true; }
            if (obj == null) return false;
            if (Index != null)
            {
                var ip = Indexer(obj.GetType(), out var key);
                if (ip != null)
                {
                    try { value = ip.GetValue(obj, new[] { key }); return true; } catch { return false; }
                }
                if (obj is IList list && int.TryParse(Index, out var n)) { if (n < 0 || n >= list.Count) return false; value = list[n]; return true; }
                return false;
            }
            var prop = FindProperty(obj.GetType(), Name);
            if (prop == null || !prop.CanRead) return false;
            value = prop.GetValue(obj);
            return true;
        }

        public Type MemberType(object obj)
        {
            if (obj == null) return null;
            if (Index != null) return Indexer(obj.GetType(), out _)?.PropertyType;
            return FindProperty(obj.GetType(), Name)?.PropertyType;
        }

        public void TrySet(object obj, object value)
        {
            if (obj == null) return;
            if (Index != null)
            {
                var ip = Indexer(obj.GetType(), out var key);
                if (ip != null && ip.CanWrite) ip.SetValue(obj, value, new[] { key });
                return;
            }
            var prop = FindProperty(obj.GetType(), Name);
            if (prop != null && prop.CanWrite && prop.GetSetMethod() != null) prop.SetValue(obj, value);
        }
    }
}
