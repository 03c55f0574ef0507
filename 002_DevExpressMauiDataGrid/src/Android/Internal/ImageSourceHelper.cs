/*
 * Converts a MAUI ImageSource into an Android Drawable. The async core resolves the source's MAUI
 * and Android contexts, picks a loader by source type and wraps the loaded bitmap in a
 * BitmapDrawable. Font icons are rendered by a nested handler that draws the glyph onto a bitmap
 * itself, using a font manager taken from the MAUI context's services. The public entry point runs
 * that core on the thread pool and blocks until it has a result.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using DevExpress.Maui.Core.Internal;
using Java.Lang;
using Java.Util;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Platform;
using Bitmap = Android.Graphics.Bitmap;
using Paint = Android.Graphics.Paint;
using Font = Microsoft.Maui.Font;
using StreamReader = System.IO.StreamReader;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ImageSourceHelper {
		sealed class FontImageSourceHandlerWithMauiContextFix : IImageSourceHandler {
			IMauiContext mauiContext;
			public FontImageSourceHandlerWithMauiContextFix(IMauiContext mauiContext) {
				this.mauiContext = mauiContext;
			}
			/// <summary>
			/// Only FontImageSource is drawn; any other source gives a completed task holding null.
			/// </summary>
			public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) {
				Bitmap bitmap = null;
				if(imagesource is FontImageSource fontSource) {
					using(Paint paint = new Paint() {
						TextSize = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)fontSource.Size, context.Resources.DisplayMetrics),
						Color = (fontSource.Color ?? Colors.White).ToAndroid(),
						TextAlign = Paint.Align.Left,
						AntiAlias = true
					}) {
						var fontManager = (IFontManager)mauiContext.Services.GetService(typeof(IFontManager));
						paint.SetTypeface(FontExtensions.ToTypeface(fontSource.FontFamily, fontManager));
						// Width is the glyph's measured width rounded to whole pixels, and height
						// spans the rounded ascent plus descent. A measure of 37.3 px, ascent
						// -37.1 and descent 9.8 give a 37 x 47 bitmap.
						float textWidth = (int)(paint.MeasureText(fontSource.Glyph) + 0.5f); // round
						float ascent = (int)(-paint.Ascent() + 0.5f); // round
						int width = (int)(textWidth);
						int height = (int)(ascent + paint.Descent() + 0.5f);
						bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
						using(Canvas canvas = new Canvas(bitmap)) {
							// Drawing at y = ascent puts the baseline there, so the glyph's top
							// meets the bitmap's top edge.
							canvas.DrawText(fontSource.Glyph, 0, ascent, paint);
						}
					}
				}
				return Task.FromResult(bitmap);
			}
		}
		static class FontExtensions {
			public static Typeface ToTypeface(Font self, IFontManager fontManager) => self.IsDefault ? fontManager.DefaultTypeface : fontManager.GetTypeface(self) ?? fontManager.DefaultTypeface;
			/// <summary>
			/// The font is built at size 0 with the given attributes. A null lookup falls back to
			/// the default typeface.
			/// </summary>
			internal static Typeface ToTypeface(string fontfamily, IFontManager fontManager, FontAttributes attr = FontAttributes.None) => fontManager.GetTypeface(Font.OfSize(fontfamily, 0).WithAttributes(attr)) ?? fontManager.DefaultTypeface;
		}
		static async Task<Drawable> ToDrawableAsync(ImageSource imageSource) {
			// A null source, a missing MAUI context or a missing Android context each give null
			// rather than an exception.
			if(imageSource == null)
				return null;
			var mauiContext = ViewHelper.GetMauiContext(imageSource);
			if(mauiContext == null)
				return null;
			var androidContext = mauiContext.Context;
			if(androidContext == null)
				return null;
			IImageSourceHandler handler = null;
			ImageSource i = imageSource;
			switch(i) {
				case FileImageSource source:
					// A path that does not exist on disk is treated as an Android resource name
					// and resolved through ResourceManager.
					if(!System.IO.File.Exists(source.File)) {
						return ResourceManager.GetDrawable(androidContext, source.File);
					} else {
						handler = new FileImageSourceHandler();
						break;
					}
				case StreamImageSource _:
					handler = new StreamImagesourceHandler();
					break;
				case UriImageSource _:
					handler = new ImageLoaderSourceHandler();
					break;
				case FontImageSource _:
					handler = new FontImageSourceHandlerWithMauiContextFix(mauiContext);
					break;
			}
			// Source types that match no case leave the handler null, and the method returns null.
			if(handler != null) {
				Resources resources = androidContext.Resources;
				var bitmap = await handler.LoadImageAsync(imageSource, androidContext);
				return new BitmapDrawable(resources, bitmap);
			}
			return null;
		}
		/// <summary>
		/// Blocks the caller until the async conversion finishes on a thread-pool thread.
		/// Exceptions surface wrapped in an AggregateException.
		/// </summary>
		public static Drawable ToDrawable(ImageSource imageSource) => Task.Run(() => ToDrawableAsync(imageSource)).Result;
	}
}
