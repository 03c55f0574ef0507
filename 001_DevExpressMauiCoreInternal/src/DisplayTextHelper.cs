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
