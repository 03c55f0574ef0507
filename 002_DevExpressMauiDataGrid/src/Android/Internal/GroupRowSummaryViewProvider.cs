/*
 * Supplies group-row summary views from the grid-wide GroupSummaryTemplate alone, without
 * consulting column-level templates. Row lookup and view building come from
 * GroupRowValueViewProviderBase.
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
	public class GroupRowSummaryViewProvider : GroupRowValueViewProviderBase {
		public GroupRowSummaryViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		protected override DataTemplate GetDataTemplate() {
			return dataGridView.GroupSummaryTemplate;
		}
	}
}
