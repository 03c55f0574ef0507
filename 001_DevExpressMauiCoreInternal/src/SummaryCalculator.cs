/*
 * Aggregation strategies for summaries, each driven in the same order: Begin resets state and says
 * whether rows should be fed, ProcessValue takes one raw value per row, End returns a partial
 * result, and GetFinalResult returns the value to show. AccumulateValue merges a partial result
 * such as another calculator's End value; by default it treats that partial as a raw value, while
 * Count and Average override it to add counts and (sum, count) pairs. Sum and Average convert
 * values through the IToDecimalConverter they receive, and Min and Max compare values through
 * IComparable.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;

    public abstract class SummaryCalculator {
        public abstract bool Begin();
        public abstract void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter);
        public abstract object End();
        public abstract object GetFinalResult();
        public virtual void AccumulateValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            ProcessValue(row, value, converter);
        }
    }
    /// <summary>
    /// Feeds no rows and reports 0 as both the partial and the final result.
    /// </summary>
    public class SummaryCalculatorNone : SummaryCalculator {
        public override bool Begin() {
            return false;
        }
        public override void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
        }
        public override object End() {
            return 0;
        }
        public override object GetFinalResult() {
            return 0;
        }
    }
    public class SummaryCalculatorCount : SummaryCalculator {
        long summaryValue;
        public override bool Begin() {
            summaryValue = 0;
            return true;
        }
        public override void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            if(value != null)
                summaryValue++;
        }
        /// <summary>
        /// The partial is a count from End, so value must be a boxed long; any other numeric type
        /// fails the cast.
        /// </summary>
        public override void AccumulateValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            if(value != null)
                summaryValue += (long)value;
        }
        public override object End() {
            return summaryValue;
        }
        public override object GetFinalResult() {
            return summaryValue;
        }
    }
    public class SummaryCalculatorSum : SummaryCalculator {
        decimal summaryValue;
        public override bool Begin() {
            summaryValue = 0;
            return true;
        }
        public override void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            if(value != null)
                summaryValue += converter.ToDecimal(value);
        }
        public override object End() {
            return summaryValue;
        }
        public override object GetFinalResult() {
            return summaryValue;
        }
    }
    public class SummaryCalculatorAverage : SummaryCalculator {
        decimal count;
        decimal summaryValue;
        public override bool Begin() {
            summaryValue = 0;
            count = 0;
            return true;
        }
        public override void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            // Null values are skipped, as the count summary skips them.
            if(value != null) {
                count++;
                summaryValue += converter.ToDecimal(value);
            }
        }
        public override void AccumulateValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            // A value that is not a Tuple<decimal, decimal> is ignored.
            var partial = value as Tuple<decimal, decimal>;
            if(partial != null) {
                summaryValue += partial.Item1;
                count += partial.Item2;
            }
        }
        /// <summary>
        /// End returns (sum, count) rather than the mean so that partials combine exactly: for 2, 4
        /// and null, the count is 2 and the sum 6, End gives (6, 2) and GetFinalResult gives 3;
        /// with no values, the final result is 0.
        /// </summary>
        public override object End() {
            if(count <= 0)
                return new Tuple<decimal, decimal>(0, 0);
            return new Tuple<decimal, decimal>(summaryValue, count);
        }
        public override object GetFinalResult() {
            if(count <= 0)
                return 0;
            return summaryValue / count;
        }
    }
    public abstract class SummaryCalculatorMinMax : SummaryCalculator {
        IComparable summaryValue;
        protected abstract bool ShouldAssignSummaryValue(int compareResult);
        public override bool Begin() {
            summaryValue = null;
            return true;
        }
        /// <summary>
        /// While nothing is held, each value becomes the seed, and a null or non-IComparable value
        /// leaves it null so the next value seeds instead. Once a value is held, a new value
        /// replaces it only when ShouldAssignSummaryValue accepts the CompareTo result.
        /// </summary>
        public override void ProcessValue(IDataSourceRow row, object value, IToDecimalConverter converter) {
            IComparable comparable = value as IComparable;
            if(summaryValue == null)
                summaryValue = comparable;
            else if(comparable != null) {
                if(ShouldAssignSummaryValue(comparable.CompareTo(summaryValue)))
                    summaryValue = comparable;
            }
        }
        public override object End() {
            return summaryValue;
        }
        /// <summary>
        /// If no comparable value was seen, the result is 0 rather than null.
        /// </summary>
        public override object GetFinalResult() {
            if(summaryValue == null)
                return 0;
            return summaryValue;
        }
    }
    public class SummaryCalculatorMin : SummaryCalculatorMinMax {
        /// <summary>
        /// A value replaces the held one only when it is strictly smaller, so among equal values
        /// the first one kept stays.
        /// </summary>
        protected override bool ShouldAssignSummaryValue(int compareResult) {
            return compareResult < 0;
        }
    }
    public class SummaryCalculatorMax : SummaryCalculatorMinMax {
        protected override bool ShouldAssignSummaryValue(int compareResult) {
            return compareResult > 0;
        }
    }
}
