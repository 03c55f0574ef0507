/*
 * Supplies the grid's default user-facing strings, keyed by GridStringId. The static constructor
 * registers each default once, before the type is first used. GetString looks a key up and returns
 * an empty string when nothing is registered for it.
 */
using DevExpress.Maui.Core;

namespace DevExpress.Maui.DataGrid {
    public enum GridStringId { GridOutlookIntervals, EditorFormPage_Save, EditorFormPage_EditValues, TotalSummaryDisplayFormat, GroupSummaryCountDisplayFormat, GroupCaptionDisplayFormat, GroupSummaryShortDisplayFormat, GroupSummaryDisplayFormat, GroupIntervalYearDisplayFormat, GroupIntervalMonthDisplayFormat, Caption_SummaryNone, Caption_SummarySum, Caption_SummaryMin, Caption_SummaryMax, Caption_SummaryCount, Caption_SummaryAverage, Caption_SummaryCustom }

    public class GridLocalizer : ViewLocalizerBase<GridStringId> {
        static GridLocalizer() {
            // This is one semicolon-separated list with several empty entries between the named
            // ones, so the entry count and positions matter to whatever splits it.
            AddString(GridStringId.GridOutlookIntervals, "Older;Last Month;Earlier this Month;Three Weeks Ago;Two Weeks Ago;Last Week;;;;;;;;Yesterday;Today;Tomorrow;;;;;;;;Next Week;Two Weeks Away;Three Weeks Away;Later this Month;Next Month;Beyond Next Month;");
            AddString(GridStringId.EditorFormPage_Save, "Save");
            // Format strings use positional placeholders. Several skip index 1, and
            // GroupSummaryDisplayFormat puts {1} before {0}, so the order of arguments passed by
            // callers matters.
            AddString(GridStringId.TotalSummaryDisplayFormat, "{0}={2}");
            AddString(GridStringId.GroupSummaryCountDisplayFormat, "{0}={2}");
            AddString(GridStringId.GroupCaptionDisplayFormat, "{0}: {1}");
            AddString(GridStringId.GroupSummaryShortDisplayFormat, "{0}: {1}");
            AddString(GridStringId.GroupSummaryDisplayFormat, "{1}: {0}={2}");
            AddString(GridStringId.GroupIntervalYearDisplayFormat, "{0}");
            AddString(GridStringId.GroupIntervalMonthDisplayFormat, "{0}, {1}");
            AddString(GridStringId.EditorFormPage_EditValues, "Edit Values");
            // The value is a single space, not an empty string.
            AddString(GridStringId.Caption_SummaryNone, " ");
            AddString(GridStringId.Caption_SummarySum, "SUM");
            AddString(GridStringId.Caption_SummaryMin, "MIN");
            AddString(GridStringId.Caption_SummaryMax, "MAX");
            AddString(GridStringId.Caption_SummaryCount, "COUNT");
            AddString(GridStringId.Caption_SummaryAverage, "AVG");
            AddString(GridStringId.Caption_SummaryCustom, "VAL");
        }
        public static string GetString(GridStringId key) {
            string value;
            // A missing key yields string.Empty rather than null or an exception.
            return TryGetString(key, out value) ? value : string.Empty;
        }
        public GridLocalizer() {
        }
    }
}
