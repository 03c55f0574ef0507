// Stand-in for the editors library's helpers that the grid calls.
using System.Globalization;

namespace DevExpress.Maui.Editors.Internal;

public static class EditorsHelper
{
    /// <summary>Whether times show in 24-hour form: as the mode says, or as the current culture writes them.</summary>
    public static bool GetIs24HourFormat(TimeFormatMode mode) => mode switch
    {
        TimeFormatMode.HourFormat24 => true,
        TimeFormatMode.HourFormat12 => false,
        _ => !CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('t'),
    };

    /// <summary>Whether an editor commits its value as soon as it gets focus; nothing to do without a screen.</summary>
    public static void UpdateValueOnFocus(EditBase editor, bool value) { }
}

public static class DateTimeConverter
{
    /// <summary>The time of day as a DateTime on the first day of the calendar.</summary>
    public static DateTime TimeFromTimeSpan(TimeSpan time) => new DateTime(time.Ticks);
}

public static class NumericEditFormatter
{
    /// <summary>The value in the display format, else with at most the given number of decimals.</summary>
    public static string GetDisplayText(decimal value, int maxDecimalDigitCount, string displayFormat)
    {
        if (!string.IsNullOrEmpty(displayFormat))
            return string.Format(CultureInfo.CurrentCulture, displayFormat.Contains('{') ? displayFormat : "{0:" + displayFormat + "}", value);
        return maxDecimalDigitCount > 0 ? value.ToString("0." + new string('#', maxDecimalDigitCount), CultureInfo.CurrentCulture) : value.ToString(CultureInfo.CurrentCulture);
    }
}
