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
        /// "SUM=12.50" (the kind, then the value in the column's format; a count unformatted).
        /// </summary>
        public string GetTotalSummaryString(string columnDisplayFormat, DataSummary summary, object value) {
            if(!string.IsNullOrEmpty(summary.DisplayFormat))
                return GetDisplayText(summary.DisplayFormat, value);
            string text = GetDisplayText(summary.Type == DataSummaryType.Count ? null : columnDisplayFormat, value);
            return $"{GetSummaryCaption(summary.Type)}={text}";
        }
        /// <summary>
        /// A group summary as its group row shows it: the value in the summary's display format
        /// (which may name the column as {1}), "COUNT=3" for a count, else "Price: SUM=12.50".
        /// </summary>
        public string GetGroupSummaryString(string columnDisplayFormat, string summaryDisplayFormat, string fieldName, DataSummaryType type, object value, string columnCaption) {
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
            if(type == DataSummaryType.Count)
                return $"{GetSummaryCaption(type)}={GetDisplayText(null, value)}";
            return $"{columnCaption}: {GetSummaryCaption(type)}={GetDisplayText(columnDisplayFormat, value)}";
        }
        static string GetSummaryCaption(DataSummaryType type) {
            switch(type) {
                case DataSummaryType.Sum: return "SUM";
                case DataSummaryType.Min: return "MIN";
                case DataSummaryType.Max: return "MAX";
                case DataSummaryType.Count: return "COUNT";
                case DataSummaryType.Average: return "AVG";
                case DataSummaryType.Custom: return "VAL";
                default: return string.Empty;
            }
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
