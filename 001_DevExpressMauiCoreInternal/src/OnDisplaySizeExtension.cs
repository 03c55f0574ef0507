/*
 * Markup extension that picks one of five values by display size, resolved once when the XAML is
 * loaded. ProvideValue finds the type of the target property and converts each of the five values
 * to it through Convert. It then hands them, with four size thresholds, to ON.DisplaySize. Convert
 * is shared with OnScreenSizeExtensionBase.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core.Internal {
    public class OnDisplaySizeExtension : IMarkupExtension
    {
        /// <summary>
        /// Values left Unset stay Unset through conversion.
        /// </summary>
        static object Unset => BindableProperty.UnsetValue;
        public object ExtraLarge { get; set; } = Unset;
        public object Large { get; set; } = Unset;
        public object Medium { get; set; } = Unset;
        public object Small { get; set; } = Unset;
        public object ExtraSmall { get; set; } = Unset;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        public Size ExtraLargeThreshold { get; set; } = ON.DefaultScreenExtraLargeThreshold;
        public Size LargeThreshold { get; set; } = ON.DefaultScreenLargeThreshold;
        public Size MediumThreshold { get; set; } = ON.DefaultScreenMediumThreshold;
        public Size SmallThreshold { get; set; } = ON.DefaultScreenSmallThreshold;
        public object ProvideValue(IServiceProvider serviceProvider) {
            var target = serviceProvider?.GetService<IProvideValueTarget>();
            // The target service is required to learn the property type.
            if (target == null) { throw new ArgumentException(); }

            BindableProperty prop = null;
            System.Reflection.PropertyInfo propInfo = null;
            // Inside a Style the target is a Setter, whose Property supplies the type; otherwise
            // the target property is either a BindableProperty or a plain CLR PropertyInfo.
            if (target.TargetObject is Setter setter) prop = setter.Property;
            else { 
                prop = target.TargetProperty as BindableProperty;
                propInfo = target.TargetProperty as System.Reflection.PropertyInfo;
            }
            Type targetType = prop?.ReturnType ?? propInfo?.PropertyType ?? throw new InvalidOperationException("Cannot determine property type.");

            object extraLarge = Convert(ExtraLarge, targetType, Converter, ConverterParameter);
            object large = Convert(Large, targetType, Converter, ConverterParameter);
            object medium = Convert(Medium, targetType, Converter, ConverterParameter);
            object small = Convert(Small, targetType, Converter, ConverterParameter);
            object extraSmall = Convert(ExtraSmall, targetType, Converter, ConverterParameter);
            // Values go smallest first, then the thresholds from small to extra large.
            return ON.DisplaySize<object>(
                extraSmall,
                small,
                medium,
                large,
                extraLarge,
                SmallThreshold,
                MediumThreshold,
                LargeThreshold,
                ExtraLargeThreshold
                );
        }
        /// <summary>
        /// A supplied IValueConverter replaces the built-in conversion entirely and receives the
        /// current UI culture.
        /// </summary>
        internal static object Convert(object value, Type targetType, IValueConverter converter, object converterParameter) {
            if(value == Unset) return Unset;
            if(converter != null)
                return converter.Convert(value, targetType, converterParameter, CultureInfo.CurrentUICulture);
            // A conversion that sets exception yields Unset, so a bad value is dropped; an int
            // naming no enum member yields null instead, since no exception is set.
            return ConvertHelper.ConvertToXamlType(value, targetType, out Exception exception) is var result && exception == null ? result : Unset;
        }
    }
}
