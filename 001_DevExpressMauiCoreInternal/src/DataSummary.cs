/*
 * Computes and caches one aggregate (sum, min, max, count, average or none) of a field over an
 * inclusive range of row handles and reports changes to it. Changing FieldName, IgnoreNullValues,
 * Type or DisplayFormat calls Reset, which marks the cached result stale and raises
 * PropertyChanged and ValueChanged so consumers read it again. A range is evaluated by running a
 * SummaryCalculator chosen for the current Type and storing its final result through the
 * SummaryValue setter, which marks the summary valid again. The class is also the decimal
 * converter that the calculators use to turn field values into numbers.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using DevExpress.Utils;

    public class DataSummary : IToDecimalConverter, INotifyPropertyChanged, ICloneable {
        string fieldName;
        bool ignoreNullValues;
        DataSummaryType summaryType;
        string displayFormat;
        object summaryValue;
        /// <summary>
        /// Inclusive bounds of the summarized rows; -1 means no range is assigned, which is how the
        /// constructor and a detaching DataSummaryCollection leave them.
        /// </summary>
        internal int RowHandleFrom { get; set; }
        internal int RowHandleTo { get; set; }
        /// <summary>
        /// Invoked by Reset after PropertyChanged, so an owner can react without subscribing to the
        /// event.
        /// </summary>
        public Action ValueChanged { get; set; }
        public string FieldName {
            get => fieldName;
            set {
                if(fieldName != value) {
                    fieldName = value;
                    Reset();
                }
            }
        }
        public bool IgnoreNullValues {
            get => ignoreNullValues;
            set {
                if(ignoreNullValues != value) {
                    ignoreNullValues = value;
                    Reset();
                }
            }
        }
        public DataSummaryType Type {
            get => summaryType;
            set {
                if(summaryType != value) {
                    summaryType = value;
                    Reset();
                }
            }
        }
        public string DisplayFormat {
            get => displayFormat;
            set {
                if(displayFormat != value) {
                    displayFormat = value;
                    Reset();
                }
            }
        }
        public object SummaryValue {
            get {
                Update();
                return summaryValue;
            }
            private set {
                // The object comparison is by reference, so a recomputed boxed number counts as a
                // change even when it is numerically equal.
                if(summaryValue == value) return;
                summaryValue = value;
                isValid = true;
                // Notifications are held back while GetSummaryValueCore is computing, so an
                // on-demand read raises no PropertyChanged.
                if(!getValueCalling) {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummaryValue)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsValid)));
                }
            }
        }
        public bool IsValid {
            get {
                return isValid;
            }
            private set {
                if(isValid == value)
                    return;
                isValid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummaryValue)));
            }
        }
        public bool IsGroupSummary { get; set; }
        /// <summary>
        /// Returns the cached value when valid; otherwise it recomputes with notifications off, so
        /// the setter stores the result silently.
        /// </summary>
        public object GetSummaryValue() {
            if(IsValid)
                return summaryValue;
            return GetSummaryValueCore();
        }
        object GetSummaryValueCore() {
            getValueCalling = true;
            try {
                Update();
                return summaryValue;
            }
            catch {
                throw;
            }
            finally {
                getValueCalling = false;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        bool isValid = false;
        bool getValueCalling = false;
        public DataSummary(string fieldName) {
            FieldName = fieldName;
            RowHandleFrom = -1;
            RowHandleTo = -1;
        }
        public DataSummary() : this(string.Empty) { }
        void Update() {
        }
        void CalculateSummaryValueCore(int from, int to) {
            SummaryValue = CalculateSummaryRange(from, to);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetSummaryValueForce(object value) {
            SummaryValue = value;
        }
        /// <summary>
        /// Begin decides whether rows are fed: SummaryCalculatorNone returns false and yields 0.
        /// End runs either way, and the GetFinalResult value is what gets stored, such as an
        /// average's quotient rather than its (sum, count) pair.
        /// </summary>
        object CalculateSummaryRange(int from, int to) {
            var calculator = ChooseCalculator();
            if(calculator.Begin())
                CalculateSummaryRangeCore(calculator, from, to);
            calculator.End();
            return calculator.GetFinalResult();
        }
        void CalculateSummaryRangeCore(SummaryCalculator calculator, int from, int to) {
        }
        /// <summary>
        /// With IgnoreNullValues off, nulls still reach the calculator; Sum, Count and Average skip
        /// them, and Min and Max never let a null replace a held value.
        /// </summary>
        void ProcessSummaryValue(SummaryCalculator calculator, object value, IDataSourceRow rowData) {
            if(!IgnoreNullValues || value != null)
                calculator.ProcessValue(rowData, value, this);
        }
        /// <summary>
        /// Count needs no row values: the inclusive range 3 to 7 gives 7 - 3 + 1 = 5. Any other
        /// type returns false and leaves SummaryValue untouched.
        /// </summary>
        bool CalculateSummaryInstant(int from, int to) {
            if(Type == DataSummaryType.Count) {
                int count = to - from + 1;
                SummaryValue = count;
                return true;
            }
            return false;
        }
        SummaryCalculator ChooseCalculator() {
            switch(Type) {
                case DataSummaryType.Sum:
                    return new SummaryCalculatorSum();
                case DataSummaryType.Min:
                    return new SummaryCalculatorMin();
                case DataSummaryType.Max:
                    return new SummaryCalculatorMax();
                case DataSummaryType.Count:
                    return new SummaryCalculatorCount();
                case DataSummaryType.Average:
                    return new SummaryCalculatorAverage();
                default:
                    return new SummaryCalculatorNone();
            }
        }
#region IToDecimalConverter
        /// <summary>
        /// Tries the current culture first and the invariant culture second; if both fail, the
        /// result is 0, so a bad value adds nothing instead of throwing.
        /// </summary>
        decimal IToDecimalConverter.ToDecimal(object value) {
            decimal result;
            if(!TryConvertToDecimal(value, CultureInfo.CurrentCulture, out result))
                TryConvertToDecimal(value, CultureInfo.InvariantCulture, out result);
            return result;
        }
        /// <summary>
        /// Non-empty strings are parsed with NumberStyles.Number; anything else goes through
        /// Convert.ToDecimal, where null gives 0, and an empty string or an unconvertible object
        /// throws and is reported as false with 0.
        /// </summary>
        bool TryConvertToDecimal(object value, IFormatProvider provider, out decimal result) {
            try {
                string s = value as string;
                if(!string.IsNullOrEmpty(s))
                    return decimal.TryParse(s, NumberStyles.Number, provider, out result);
                result = Convert.ToDecimal(value, provider);
                return true;
            }
            catch {
                result = 0;
                return false;
            }
        }
#endregion
        public void Reset() {
            isValid = false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummaryValue)));
            ValueChanged?.Invoke();
        }
        object ICloneable.Clone() {
            return Clone();
        }
        /// <summary>
        /// The copy carries configuration only: no cached value, a -1 row range, and no
        /// ValueChanged or PropertyChanged subscribers.
        /// </summary>
        public DataSummary Clone() {
            var res = new DataSummary(FieldName);
            res.Type = Type;
            res.IgnoreNullValues = IgnoreNullValues;
            res.IsValid = false;
            res.DisplayFormat = DisplayFormat;
            return res;
        }
    }
}
