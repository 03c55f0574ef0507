/*
 * Creates MAUI bindable properties from lambdas such as o => o.FontSize. GetName takes the
 * property name from the member the lambda reads, and the generic arguments give the owner and
 * value types. BindingUtils registers a property at once through BindableProperty.Create or
 * CreateReadOnly. BindableRegistrar instead returns a fluent builder that gathers a default, a
 * binding mode and a typed change callback until AsProperty registers the property.
 */
using System;
using System.Linq.Expressions;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// Registers bindable properties from a property expression: the name comes from the
    /// expression, the owner and value types from its types.
    /// </summary>
    public class BindingUtils {
        /// <summary>
        /// One shared instance; the class has no fields, so every caller can use it.
        /// </summary>
        public static BindingUtils Instance { get; } = new BindingUtils();

        internal static string GetName<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> getter) {
            // A member read whose type differs from TProperty is wrapped in a Convert node, for
            // example an int property read as object; unwrapping it reaches the member access. A
            // body that is still not a member access, such as a method call, makes the cast below
            // throw InvalidCastException.
            Expression body = getter.Body is UnaryExpression unary ? unary.Operand : getter.Body;
            return ((MemberExpression)body).Member.Name;
        }

        public BindableProperty CreateBindableProperty<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> getter, TProperty defaultValue = default,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindableProperty.ValidateValueDelegate validateValue = null,
            BindableProperty.BindingPropertyChangedDelegate newValueChanged = null, BindableProperty.BindingPropertyChangingDelegate propertyChanging = null,
            BindableProperty.CoerceValueDelegate coerceValue = null, BindableProperty.CreateDefaultValueDelegate defaultValueCreator = null) {
            return BindableProperty.Create(GetName(getter), typeof(TProperty), typeof(TOwner), defaultValue, defaultBindingMode, validateValue, newValueChanged, propertyChanging, coerceValue, defaultValueCreator);
        }

        public BindableProperty CreateBindableProperty<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> getter, TProperty defaultValue, BindableProperty.BindingPropertyChangedDelegate changed) {
            // Passes the change callback as the full overload's fifth argument, with OneWay mode
            // and no validation.
            return CreateBindableProperty(getter, defaultValue, BindingMode.OneWay, null, changed);
        }

        public BindableProperty CreateBindableProperty<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> getter, BindableProperty.BindingPropertyChangedDelegate changed) {
            // Same as the overload above, but with default(TProperty) as the default value.
            return CreateBindableProperty(getter, default(TProperty), BindingMode.OneWay, null, changed);
        }

        /// <summary>
        /// Unlike the other overloads, this one defaults to OneWayToSource. The returned key is
        /// needed to set the value, and its BindableProperty member is what callers bind to.
        /// </summary>
        public BindablePropertyKey CreateBindablePropertyReadOnly<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> getter, TProperty defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, BindableProperty.ValidateValueDelegate validateValue = null,
            BindableProperty.BindingPropertyChangedDelegate newValueChanged = null, BindableProperty.BindingPropertyChangingDelegate propertyChanging = null,
            BindableProperty.CoerceValueDelegate coerceValue = null, BindableProperty.CreateDefaultValueDelegate defaultValueCreator = null) {
            return BindableProperty.CreateReadOnly(GetName(getter), typeof(TProperty), typeof(TOwner), defaultValue, defaultBindingMode, validateValue, newValueChanged, propertyChanging, coerceValue, defaultValueCreator);
        }
    }

    public static class BindableRegistrar {
        public static BindableRegistrar<TOwner> New<TOwner>() => new BindableRegistrar<TOwner>();
    }

    public class BindableRegistrar<TOwner> {
        /// <summary>
        /// Static, so a static field initializer can call it without an instance; the instance
        /// method Create forwards here.
        /// </summary>
        public static BindablePropertyBuilder<TOwner, TProperty> Register<TProperty>(Expression<Func<TOwner, TProperty>> getter) => new BindablePropertyBuilder<TOwner, TProperty>(BindingUtils.GetName(getter));
        public BindablePropertyBuilder<TOwner, TProperty> Create<TProperty>(Expression<Func<TOwner, TProperty>> getter) => Register(getter);
    }

    /// <summary>A bindable property in the making: default value, binding mode and change callback, then AsProperty.</summary>
    public class BindablePropertyBuilder<TOwner, TProperty> {
        readonly string name;
        /// <summary>
        /// Stays default(TProperty) if WithDefaultValue is never called, and the mode stays OneWay
        /// unless WithDefaultBinding changes it.
        /// </summary>
        TProperty defaultValue;
        BindingMode bindingMode = BindingMode.OneWay;
        Action<TOwner, TProperty, TProperty> changed;

        internal BindablePropertyBuilder(string name) => this.name = name;

        public BindablePropertyBuilder<TOwner, TProperty> WithDefaultValue(TProperty value) {
            defaultValue = value;
            return this;
        }
        public BindablePropertyBuilder<TOwner, TProperty> WithDefaultBinding(BindingMode mode) {
            bindingMode = mode;
            return this;
        }
        public BindablePropertyBuilder<TOwner, TProperty> WhenChanged(Action<TOwner, TProperty, TProperty> action) {
            changed = action;
            return this;
        }
        public BindableProperty AsProperty() {
            // The callback is copied to a local, so a later WhenChanged on this builder does not
            // alter a property already created; each AsProperty call registers a new property. The
            // wrapper casts the bindable object to TOwner through object. That cast throws
            // InvalidCastException if the property changes on an object of another type.
            var action = changed;
            return BindableProperty.Create(name, typeof(TProperty), typeof(TOwner), defaultValue, bindingMode,
                propertyChanged: action == null ? null : (b, o, n) => action((TOwner)(object)b, (TProperty)o, (TProperty)n));
        }
    }
}
