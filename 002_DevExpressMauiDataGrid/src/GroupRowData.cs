/*
 * Holds the data shown for one grid group row and notifies bound views when it changes. The grid
 * fills it in one step through Set. Set writes the fields directly, then raises a single
 * notification with an empty property name instead of one per property. Only IsCollapsed can be
 * written publicly, and writing it pushes the change back to the owning grid view. Assigning
 * Summaries hooks each summary's ValueChanged, so a changed summary value asks the grid to refresh
 * this row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    public class GroupRowData : NotificationObject {
        readonly DataGridView gridView;
        int rowHandle;
        string groupText, groupCaption, groupValueText, summary;
        object groupValue, value;
        bool isCollapsed;
        IReadOnlyList<DataSummary> summaries;

        public int RowHandle { get { return rowHandle; } private set { if(rowHandle == value) return; rowHandle = value; OnPropertyChanged(nameof(RowHandle)); } }
        public string GroupText { get { return groupText; } private set { if(groupText == value) return; groupText = value; OnPropertyChanged(nameof(GroupText)); } }
        public string GroupCaption { get { return groupCaption; } private set { if(groupCaption == value) return; groupCaption = value; OnPropertyChanged(nameof(GroupCaption)); } }
        /// <summary>
        /// For object values == compares references, so assigning an equal but separately boxed
        /// value still raises a notification.
        /// </summary>
        public object GroupValue { get { return groupValue; } private set { if(groupValue == value) return; groupValue = value; OnPropertyChanged(nameof(GroupValue)); } }
        public string GroupValueText { get { return groupValueText; } private set { if(groupValueText == value) return; groupValueText = value; OnPropertyChanged(nameof(GroupValueText)); } }
        public string Summary { get { return summary; } private set { if(summary == value) return; summary = value; OnPropertyChanged(nameof(Summary)); } }
        public bool IsCollapsed {
            get { return isCollapsed; }
            set {
                if(isCollapsed == value) return;
                isCollapsed = value;
                OnPropertyChanged(nameof(IsCollapsed));
                // The field is updated and notified before the grid is told; with no grid view the
                // change stays local.
                if(value)
                    gridView?.CollapseGroupRow(RowHandle, true);
                else
                    gridView?.ExpandGroupRow(RowHandle, true);
            }
        }
        /// <summary>
        /// Only this setter subscribes to the summaries; Set writes the field without subscribing.
        /// </summary>
        internal IReadOnlyList<DataSummary> Summaries { get { return summaries; } set { if(summaries == value) return; summaries = value; SubscribeSummary(); } }

        internal GroupRowData(DataGridView gridView) {
            this.gridView = gridView;
        }
        internal void Set(int rowHandle, string groupCaption, object groupValue, string groupValueText, string stringFormat, string summary, bool isCollapsed, IReadOnlyList<DataSummary> summaries, DataGroupInterval groupInterval) {
            this.rowHandle = rowHandle;
            this.groupCaption = groupCaption;
            this.groupValue = groupValue;
            this.groupValueText = groupValueText;
            // stringFormat receives the caption as {0} and the value text as {1}; for "{0}: {1}"
            // with "City" and "Paris" the text is "City: Paris".
            this.groupText = string.Format(stringFormat, groupCaption, groupValueText);
            this.summary = summary;
            // Set writes the field rather than IsCollapsed, so it does not call back into the grid
            // to collapse or expand.
            this.isCollapsed = isCollapsed;
            this.summaries = summaries;
            SetValue(groupInterval);
            OnPropertyChanged(string.Empty);
        }
        void SubscribeSummary() {
            if(summaries == null) return;
            for(int i = 0; i < summaries.Count; i++)
                summaries[i].ValueChanged = GroupSummary_PropertyChanged;
        }
        void GroupSummary_PropertyChanged() {
            // RowHandle is read at call time, so after a later Set the refresh targets the new
            // handle.
            gridView.UpdateGroupSummaryValue(RowHandle);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GroupValue or GroupValueText instead.")]
        public object Value { get { return value; } private set { if(this.value == value) return; this.value = value; OnPropertyChanged(nameof(Value)); } }
        void SetValue(DataGroupInterval groupInterval) {
            // Picks the legacy Value from the interval. For Date, a DateTime at 14:30 becomes
            // midnight of that day, and intervals with no case keep the previous value.
            switch(groupInterval) {
                case DataGroupInterval.Date:
                    value = GroupValue is DateTime date ? date.Date : GroupValue;
                    break;
                case DataGroupInterval.DateMonth:
                case DataGroupInterval.DateYear:
                case DataGroupInterval.DateRange:
                case DataGroupInterval.Alphabetical:
                case DataGroupInterval.DisplayText:
                    value = GroupValueText;
                    break;
                case DataGroupInterval.Value:
                    value = GroupValue;
                    break;
            }
        }
    }
}
