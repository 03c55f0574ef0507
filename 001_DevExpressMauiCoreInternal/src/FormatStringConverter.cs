/*
 * Binding converter that first runs an optional inner converter and then formats the result with a
 * composite format string, taken from FormatString or, when that is null, from the binding
 * parameter.
 */
using System;
using System.Globalization;
using System.Text;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core.Internal {
    public class FormatStringConverter : IValueConverter {
        public static string GetDisplayFormat(string displayFormat) {
            if(string.IsNullOrEmpty(displayFormat))
                return string.Empty;
            // Any brace means a full composite format and is kept as is, e.g. "Total: {0:C}"; a
            // bare specifier is wrapped, so "N2" becomes "{0:N2}".
            return displayFormat.Contains("{") ? displayFormat : string.Format("{{0:{0}}}", displayFormat);

        }
        public static object GetFormattedValue(string formatString, object value, CultureInfo culture) {
            string format = GetDisplayFormat(formatString);
            // With no format the value comes back unchanged rather than as a string; otherwise
            // formatting uses the binding's culture.
            return string.IsNullOrEmpty(format) ? value : string.Format(culture, format, value);
        }

        public FormatStringConverter() { }
        public FormatStringConverter(string formatString) {
            FormatString = formatString;
        }
        public IValueConverter Converter { get; set; }
        public string FormatString { get; set; }
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(Converter != null)
                value = Converter.Convert(value, targetType, parameter, culture);
            // An empty FormatString is not null, so in that case the parameter is ignored and the
            // value passes through unformatted.
            if(FormatString == null)
                return GetFormattedValue(parameter as string, value, culture);
            return GetFormattedValue(FormatString, value, culture);
        }
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
