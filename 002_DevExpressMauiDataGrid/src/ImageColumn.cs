/*
 * Shows each cell value as an image in a read-only column. Its constructor turns off sorting,
 * auto-filtering and grouping. A MAUI Image is the cell's view: the cell value goes into the
 * image's Source, and Source is what is read back as the edit value.
 */
namespace DevExpress.Maui.DataGrid {
    using Microsoft.Maui;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Controls;
    using DevExpress.Data;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.Editors;
    using DevExpress.Maui.DataGrid.Internal;
    using System.ComponentModel.DataAnnotations;
    using Microsoft.Maui.Controls.PlatformConfiguration;
    using DevExpress.Maui.Editors.Internal;
    using Microsoft.Maui.Controls.Shapes;
    public class ImageColumn : GridColumn {
        public ImageColumn() {
            AllowSort = false;
            AllowAutoFilter = false;
            AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            IsReadOnly = true;
        }
        /// <summary>
        /// In Excel filter mode the default auto-filter condition is Equals; in any other mode it
        /// is Like.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition { get => FilterMode == DataFilterMode.Excel ? DataFilterCondition.Equals : DataFilterCondition.Like; }
        /// <summary>
        /// Images are centered horizontally by default.
        /// </summary>
        protected override TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.Center;
        }
        internal override void Accept(IGridColumnVisitor visitor) => visitor.Visit(this);
        protected override VisualElement CreateEditorCore(bool isAutoRow) => new Image();
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) { }
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) { }
        /// <summary>
        /// The value is cast with "as", so any value that is not an ImageSource, such as a string
        /// path, leaves the image with a null Source.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) => ((Image)editableView).Source = value as ImageSource;
        internal override void OnOpenEditableView(VisualElement editableView) { }
        internal override object GetEditValue(VisualElement editableView) => ((Image)editableView).Source;
    }
}
