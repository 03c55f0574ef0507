/*
 * Converts cell values between .NET and Java. Images and byte arrays become Drawables, bool and
 * int become Java objects, DateTime becomes java.util.Date and any other value becomes its string.
 * The reverse path turns dates back and converts other values through their string into the column
 * type.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Lang;
using Java.Util;
using System.IO;
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ValueConverter {
		static DateTime unixTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
		public static Java.Lang.Object ConvertToNative(object value) {
			if(value is ImageSource imgSource) {
				return ImageSourceHelper.ToDrawable(imgSource);
			}
			if(value is byte[] bytes) {
				return Drawable.CreateFromStream(new MemoryStream(bytes), null);
			}
			if(value is bool boolValue) {
				return boolValue;
			}
			if(value is int intValue) {
				return intValue;
			}
			if(value is DateTime dateTime) {
				return DateTimeToNative(dateTime);
			}
			return value?.ToString();
		}
		public static Java.Util.Date DateTimeToNative(DateTime date) {
			// ToUniversalTime treats Unspecified dates as local time before the milliseconds since
			// the epoch are taken.
			long value = (long)date.ToUniversalTime().Subtract(unixTimeStart).TotalMilliseconds;
			return new Java.Util.Date(value);
		}
		public static DateTime DateTimeFromNative(Java.Util.Date date) {
			int offset = Java.Util.TimeZone.Default.GetOffset(date.Time);
			// Adds the default time zone's offset, so the result is local wall-clock time; 0 ms in
			// UTC+1 gives 1970-01-01 01:00.
			var utcDate = unixTimeStart.Add(TimeSpan.FromMilliseconds(date.Time + offset));
			return utcDate;
		}
		public static object ConvertFromNative(Java.Lang.Object value, Type columnType) {
			var dateInterface = value as Java.Util.Date;
			if(dateInterface != null) {
				return DateTimeFromNative(dateInterface);
			}
			string strValue = value.ToString();
			try {
				var convertedValue = Convert.ChangeType(strValue, columnType);
				return convertedValue;
			} catch {
				return strValue;
			}
		}
	}
}
