/*
 * Provides small conversion helpers for the Android grid: dip-to-pixel and color conversions. It
 * also holds SwipeHelper, which turns a DataGridView's swipe items into native SwipeButtonModel
 * objects. Each model carries a location, caption, tap action, appearance, an optional templated
 * view and an image assigned later.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Providers;
using DevExpress.Android.Grid.SwipeMenu;
using DevExpress.Android.Utils.PullToRefresh.Animation;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core.Native;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Color = Android.Graphics.Color;
using SwipeButtonModel = DevExpress.Android.Grid.Models.SwipeButtonModel;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	static class NativeExtensions {
		public static float DXToPixels(this Context context, double value) {
			return Microsoft.Maui.Platform.ContextExtensions.ToPixels(context, value);
		}
		public static int DXMaxToPixels(this Context context, double value) {
			// Values above the dip size of int.MaxValue pixels, infinity included, clamp to
			// int.MaxValue so the int cast cannot overflow.
			if(value > Microsoft.Maui.Platform.ContextExtensions.FromPixels(context, int.MaxValue)) return int.MaxValue;
			return (int)DXToPixels(context, value);
		}
		public static Color DXToNative(this Microsoft.Maui.Graphics.Color color) {
			// A null color maps to transparent.
			if(color == null) {
				return Colors.Transparent.ToAndroid();
			}
			return color.ToAndroid();
		}
	}
	static class SwipeHelper {
		public static SwipeButtonModel[] CreateSwipeButtonModels(DataGridView formsGrid, Context context) {
			// The array is sized from the start and end swipe item counts and filled in SwipeItems
			// order.
			SwipeButtonModel[] models = new SwipeButtonModel[formsGrid.StartSwipeItems.Count + formsGrid.EndSwipeItems.Count];
			int i = 0;
			foreach(var item in formsGrid.SwipeItems) {
				// An item's own template overrides the grid-wide SwipeItemTemplate. With neither,
				// a null view provider is passed to the model.
				var template = item.Template ?? formsGrid.SwipeItemTemplate;
				var viewProvider = template == null ? null : new SwipeItemViewProvider(context, formsGrid, item, template);
				var viewModel = new SwipeButtonModel(
					ToSwipeButtonModelLocation(item.Location),
					item.Caption,
					new SwipeButtonAction(item),
					FormsToNativeConverter.ToNativeSwipeAppearance(context, formsGrid, item),
					viewProvider);
				models[i] = viewModel;
				// The image loads asynchronously through the grid's dispatcher and is assigned to
				// the model when ready, so the models may be returned before their images arrive.
				ImageConverter.SetPlatformImageAsync(formsGrid.Dispatcher, item.Image, (nativeImage) => {
					viewModel.Image = nativeImage;
				});
				++i;
			}
			return models;
		}
		static SwipeButtonModel.Location ToSwipeButtonModelLocation(SwipeButtonLocation location) => location == SwipeButtonLocation.Start ? SwipeButtonModel.Location.Start : SwipeButtonModel.Location.End;
	}
}
