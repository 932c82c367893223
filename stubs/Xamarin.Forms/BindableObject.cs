// Stand-in for Xamarin.Forms (BindableObject, BindableProperty), written for this project.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingMode mode,
            ValidateValueDelegate validate, BindingPropertyChangedDelegate changed, BindingPropertyChangingDelegate changing,
            CoerceValueDelegate coerce, CreateDefaultValueDelegate creator, bool attached)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (returnType == null) throw new ArgumentNullException(nameof(returnType));
            PropertyName = name;
            ReturnType = returnType;
            DeclaringType = declaringType;
            // A default value of another type is converted through ValueConverter in this stub,
            // while Xamarin.Forms rejects a default that does not match the return type with an
            // ArgumentException.
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
                defaultValue = ValueConverter.Convert(defaultValue, returnType);
            DefaultValue = defaultValue;
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            ValidateValue = validate;
            PropertyChanged = changed;
            PropertyChanging = changing;
            CoerceValue = coerce;
            DefaultValueCreator = creator;
            IsAttached = attached;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }
        internal bool IsAttached { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true);

        public override string ToString() => (DeclaringType?.Name ?? "?") + "." + PropertyName;
    }

    /// <summary>
    /// An object whose properties hold values that may come from bindings. Values live in slots keyed by
    /// BindableProperty; a slot may carry one binding (see BindingExpression in Binding.cs).
    /// </summary>
    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, BindingMode.OneWay, null, (b, o, n) => b.BindingContextWasChanged());

        internal sealed class Slot
        {
            public object Value;
            public bool IsSet;          // set explicitly (by code, XAML or a binding) rather than default/inherited
            public BindingExpression Binding;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        internal object InheritedBindingContext;   // the parent's context, the source of a binding on BindingContext

        /// <summary>
        /// Only PropertyChanged is raised in this stub; Xamarin.Forms also raises a public
        /// PropertyChanging event before each change, which is not declared here, though the
        /// property's own PropertyChanging delegate still runs in Store.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        Slot GetSlot(BindableProperty property, bool create)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            lock (slots)
            {
                if (slots.TryGetValue(property, out var slot)) return slot;
                if (!create) return null;
                slot = new Slot { Value = DefaultOf(property) };
                slots[property] = slot;
                return slot;
            }
        }

        object DefaultOf(BindableProperty property)
            => property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;

        public object GetValue(BindableProperty property)
        {
            var slot = GetSlot(property, property.DefaultValueCreator != null);
            return slot != null ? slot.Value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false, true);

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding, bool isExplicit)
        {
            if (property.ReturnType != typeof(object) || value == null)
            {
                if (!ValueConverter.TryConvert(value, property.ReturnType, out var converted))
                    throw new ArgumentException($"Value '{value}' is not valid for {property} ({property.ReturnType.Name}).");
                value = converted;
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value '{value}' is not valid for {property}.");
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);

            var slot = GetSlot(property, true);
            if (!fromBinding && slot.Binding != null)
            {
                var mode = slot.Binding.RealizedMode;
                if (mode == BindingMode.OneWay || mode == BindingMode.OneTime) RemoveBinding(property);
            }
            if (isExplicit) slot.IsSet = true;
            bool changed = Store(property, slot, value);
            if (changed && !fromBinding) slot.Binding?.TargetChanged();
        }

        bool Store(BindableProperty property, Slot slot, object value)
        {
            var old = slot.Value;
            if (Equals(old, value)) return false;
            property.PropertyChanging?.Invoke(this, old, value);
            slot.Value = value;
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, value);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// This base does nothing in this stub, while in Xamarin.Forms it raises the
        /// BindingContextChanged event, an event this class does not declare, so subclasses get
        /// only the override.
        /// </summary>
        protected virtual void OnBindingContextChanged() { }

        void BindingContextWasChanged()
        {
            List<BindingExpression> bindings;
            lock (slots) bindings = CollectBindings();
            foreach (var b in bindings)
                if (b.Property != BindingContextProperty) b.Apply();
            OnBindingContextChanged();
        }

        List<BindingExpression> CollectBindings()
        {
            var list = new List<BindingExpression>();
            foreach (var s in slots.Values) if (s.Binding != null) list.Add(s.Binding);
            return list;
        }

        /// <summary>Gives a child the context of its parent, unless the child has its own.</summary>
        internal static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable.InheritedBindingContext = value;
            var slot = bindable.GetSlot(BindingContextProperty, true);
            if (slot.Binding != null) { slot.Binding.Apply(); return; }
            if (slot.IsSet) return;
            bindable.Store(BindingContextProperty, slot, value);
        }

        /// <summary>
        /// This overload is internal here, while Xamarin.Forms exposes SetBinding publicly with a
        /// BindingBase argument; outside code can reach it only through the path-only extension
        /// below.
        /// </summary>
        internal void SetBinding(BindableProperty property, BindingSpec binding)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(property);
            var expression = new BindingExpression(this, property, binding);
            GetSlot(property, true).Binding = expression;
            expression.Apply();
        }

        internal void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            slot.Binding.Detach();
            slot.Binding = null;
        }

        internal BindingExpression GetBinding(BindableProperty property) => GetSlot(property, false)?.Binding;
    }

    public static class BindableObjectExtensions
    {
        /// <summary>
        /// Only a path is accepted in this stub; the Xamarin.Forms extension also takes an optional
        /// mode, converter and string format.
        /// </summary>
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path)
            => self.SetBinding(targetProperty, new BindingSpec { Path = path });
    }
}
