/*
 * Wraps a MAUI element and data template in the shared view container, always passing null as the
 * fourth base argument.
 */
using Android.Content;
using Android.Runtime;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class DXGridViewContainer : DXViewContainer {
		public DXGridViewContainer(Context context, VisualElement view, DataTemplate template) : base(context, view, template, null) {
		}
	}
}
