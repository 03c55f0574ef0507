/*
 * Gives the effective look of the grid's edit form. Each getter passes GetValue one EditFormView
 * bindable property and a fallback resource key. Unlike the column appearance, no shared parent
 * appearance object takes part.
 */
using System.Runtime.CompilerServices;
using DevExpress.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;



namespace DevExpress.Maui.DataGrid {
	public class EditFormActualAppearance : Internal.DataGridViewActualAppearanceBase {
		internal EditFormActualAppearance(DevExpress.Maui.Core.Internal.IAppearanceOwner owner) : base(owner) {
		}
		/// <summary>
		/// Narrows the owner to EditFormView, although the constructor accepts any
		/// IAppearanceOwner. The cast fails for any other owner.
		/// </summary>
		protected override EditFormView Element => (EditFormView)base.Element;
		public Color BackgroundColor => (Color)GetValue(EditFormView.BackgroundColorProperty, "EditFormBackgroundColor");
		public Thickness Padding => (Thickness)GetValue(EditFormView.PaddingProperty, "EditFormViewPadding");
		public Thickness ItemPadding => (Thickness)GetValue(EditFormView.ItemPaddingProperty, "EditFormViewItemPadding");
		public double FontSize => (double)GetValue(EditFormView.FontSizeProperty, "EditFormViewFontSize");
		public Color CheckedCheckBoxColor => (Color)GetValue(EditFormView.CheckedCheckBoxColorProperty, "PrimaryAccent");
		public Color CheckBoxColor => (Color)GetValue(EditFormView.CheckBoxColorProperty, "EditorStroke");
		public Color FontColor => (Color)GetValue(EditFormView.FontColorProperty, "Default_Foreground");
		/// <summary>
		/// This falls back to the same key as FontSize, so error text and normal text start at the
		/// same size unless ErrorFontSizeProperty is set.
		/// </summary>
		public double ErrorFontSize => (double)GetValue(EditFormView.ErrorFontSizeProperty, "EditFormViewFontSize");
		public Color ErrorFontColor => (Color)GetValue(EditFormView.ErrorFontColorProperty, "Validation_Error");
		public string ErrorFontFamily => (string)GetValue(EditFormView.ErrorFontFamilyProperty, "EditFormFontFamily");

	}
}
