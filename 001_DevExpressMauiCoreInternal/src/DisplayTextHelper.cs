using System;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// Single shared instance, created on first access; the constructor is private.
    /// </summary>
    public class DisplayTextHelper {
        static DisplayTextHelper instance;
        public static DisplayTextHelper Instance {
            get {
                if(instance == null)
                    instance = new DisplayTextHelper();
                return instance;
            }
        }
        private DisplayTextHelper() {
        }
        /// <summary>
        /// A null value gives an empty string. A format that fails is skipped and the value's
        /// ToString is used instead. If that also throws, the result is empty.
        /// </summary>
        public string GetDisplayText(string displayFormat, object value) {
            if(value == null)
                return string.Empty;
            string formatString = CreateFormatString(displayFormat);
            try {
                return string.Format(formatString, value);
            }
            catch {
                try { 
                    return value.ToString();
                }
                catch {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// A total summary as its cell shows it: the value in the summary's own display format, or
        /// the caller's format with the kind's caption as {0}, the column caption as {1} and the value
        /// in the column's format as {2} (a count unformatted), e.g. "SUM=12.50".
        /// </summary>
        public string GetTotalSummaryString(string columnDisplayFormat, DataSummary summary, object value, string totalFormat, string summaryCaption, string columnCaption) {
            if(!string.IsNullOrEmpty(summary.DisplayFormat))
                return GetDisplayText(summary.DisplayFormat, value);
            return FormatSummary(totalFormat, summaryCaption, columnCaption, summary.Type == DataSummaryType.Count ? null : columnDisplayFormat, value);
        }
        /// <summary>
        /// A group summary as its group row shows it: the value in the summary's display format
        /// (which may name the column as {1}), else the caller's format as for a total summary,
        /// e.g. "COUNT=3" or "Price: SUM=12.50".
        /// </summary>
        public string GetGroupSummaryString(string columnDisplayFormat, string summaryDisplayFormat, string fieldName, DataSummaryType type, object value, string columnCaption, string groupFormat, string summaryCaption) {
            if(string.IsNullOrEmpty(columnCaption))
                columnCaption = fieldName;
            if(!string.IsNullOrEmpty(summaryDisplayFormat)) {
                try {
                    return string.Format(CreateFormatString(summaryDisplayFormat), value, columnCaption);
                }
                catch(FormatException) {
                    return GetDisplayText(null, value);
                }
            }
            return FormatSummary(groupFormat, summaryCaption, columnCaption, type == DataSummaryType.Count ? null : columnDisplayFormat, value);
        }
        string FormatSummary(string format, string summaryCaption, string columnCaption, string valueFormat, object value) {
            return string.Format(format, summaryCaption, columnCaption, GetDisplayText(valueFormat, value));
        }
        /// <summary>
        /// "N2" becomes "{0:N2}". "Total: {0}" is kept as is, because a "}" follows the "{0".
        /// </summary>
        string CreateFormatString(string displayFormat) {
            if(string.IsNullOrEmpty(displayFormat))
                return "{0}";
            int pos = displayFormat.IndexOf("{0");
            if(pos >= 0 && displayFormat.IndexOf("}") > pos)
                return displayFormat;
            return "{0:" + displayFormat + "}";
        }
    }
}
