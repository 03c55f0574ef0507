/*
 * Wraps a DataSummary in a bindable object so FieldName, DisplayFormat, Type and IgnoreNullValues
 * can be bound. A change to any of them copies all four into the wrapped summary. Property changes
 * raised by the DataSummary are re-raised here under the same name, which is how SummaryValue
 * updates reach bindings. The same object serves as both a group summary and a total summary
 * through the two interfaces.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public class GridColumnSummary : BindableObject, IDataGrid.IGroupSummary, IDataGrid.ITotalSummary {
        public static readonly BindableProperty FieldNameProperty = BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, string>(o => o.FieldName, null, BindingMode.OneWay, null, OnPropertyChanged, null, null, null);
        public static readonly BindableProperty DisplayFormatProperty = BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, string>(o => o.DisplayFormat, null, BindingMode.OneWay, null, OnPropertyChanged, null, null, null);
        public static readonly BindableProperty IgnoreNullValuesProperty = BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, bool>(o => o.IgnoreNullValues, false, BindingMode.OneWay, null, OnPropertyChanged, null, null, null);
        public static readonly BindableProperty TypeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, DataSummaryType>(o => o.Type, DataSummaryType.Sum, BindingMode.OneWay, null, OnPropertyChanged, null, null, null);
        /// <summary>
        /// Created in the constructor before any property is set, because the property callbacks
        /// write into it.
        /// </summary>
        readonly DataSummary dataSummary;
        DataSummaryType IDataGrid.IGroupSummary.Type { get => Type; }
        DataSummaryType IDataGrid.ITotalSummary.Type { get => Type; }

        /// <summary>
        /// Shared by all four bindable properties; it copies every property, not only the one that
        /// changed.
        /// </summary>
        static void OnPropertyChanged(BindableObject obj, object oldValue, object newValue) {
            GridColumnSummary summary = (GridColumnSummary)obj;
            summary.ApplyToDataSummary();
        }

        public string FieldName {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }
        public string DisplayFormat {
            get { return (string)GetValue(DisplayFormatProperty); }
            set { SetValue(DisplayFormatProperty, value); }
        }
        public DataSummaryType Type {
            get { return (DataSummaryType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        public bool IgnoreNullValues {
            get { return (bool)GetValue(IgnoreNullValuesProperty); }
            set { SetValue(IgnoreNullValuesProperty, value); }
        }
        public object SummaryValue { get => dataSummary.SummaryValue; }
        internal DataGridView Parent { get; set; }

        /// <summary>
        /// dataSummary must exist before FieldName is assigned, because that assignment can fire
        /// OnPropertyChanged. The closing ApplyToDataSummary covers values that fire no callback.
        /// If fieldName is null, which equals the default, nothing is copied until that call. The
        /// default Type Sum and IgnoreNullValues false are copied only there.
        /// </summary>
        public GridColumnSummary(string fieldName) {
            this.dataSummary = new DataSummary();
            this.dataSummary.PropertyChanged += DataSummaryPropertyChanged;
            this.FieldName = fieldName;
            ApplyToDataSummary();
        }
        public GridColumnSummary() : this(string.Empty) { }
        void DataSummaryPropertyChanged(object sender, PropertyChangedEventArgs e) {
            OnPropertyChanged(e.PropertyName);
        }
        void ApplyToDataSummary() {
            dataSummary.FieldName = FieldName;
            dataSummary.DisplayFormat = DisplayFormat;
            dataSummary.Type = Type;
            dataSummary.IgnoreNullValues = IgnoreNullValues;
        }
        internal DataSummary GetDataSummary() {
            return dataSummary;
        }
    }
}
