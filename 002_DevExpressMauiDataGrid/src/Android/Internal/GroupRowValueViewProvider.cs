/*
 * Supplies group-row caption views by choosing a caption template that the base class uses to
 * build or update the view.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core.Native;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GroupRowValueViewProvider : GroupRowValueViewProviderBase {
		public GroupRowValueViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		protected override DataTemplate GetDataTemplate() {
			// Scans Columns in order and takes the first grouped column with its own caption
			// template. If A is grouped without one and B is grouped with T, T is used. Otherwise
			// the grid-wide template applies.
			foreach(var column in dataGridView.Columns)
				if(column.IsGrouped && column.GroupCaptionTemplate != null)
					return column.GroupCaptionTemplate;
			return dataGridView.GroupCaptionTemplate;
		}
	}
}
