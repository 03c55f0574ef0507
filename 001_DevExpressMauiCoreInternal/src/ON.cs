/*
 * Reports the current device and picks one of several caller-supplied values to match it. The
 * static constructor reads DeviceInfo once and fixes the platform, idiom and device type.
 * Platform, Idiom and DeviceType then switch on those cached fields. Orientation and the size
 * selectors instead query DisplayHelper on every call, so they follow rotation and display
 * changes. The size selectors sort the display into five buckets against threshold sizes. If the
 * matching bucket's value is unset, they fall back to smaller buckets first, then larger ones.
 */
using System;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core.Internal {
    public static class ON {
        /// <summary>
        /// These are public mutable fields. Any selector call that omits a threshold reads the
        /// current value, so changing one affects every later call. Buckets are tested from extra
        /// large downward.
        /// </summary>
        public static Size DefaultScreenExtraLargeThreshold = new Size(768, 1024);
        public static Size DefaultScreenLargeThreshold = new Size(428, 853);
        public static Size DefaultScreenMediumThreshold = new Size(375, 732);
        public static Size DefaultScreenSmallThreshold = new Size(360, 640);

        /// <summary>
        /// Private copies of the only platforms and idioms supported, so each switch below has
        /// exactly two cases.
        /// </summary>
        enum Platforms { iOS, Android }
        enum Idioms { Phone, Tablet }

        static readonly Platforms platform;
        static readonly DeviceType deviceType;
        static readonly Idioms idiom;

        /// <summary>
        /// Runs once before first use of any member. On a platform other than Android or iOS the
        /// throw surfaces as TypeInitializationException on every access to this class.
        /// </summary>
        static ON() {
            if(DeviceInfo.Platform == DevicePlatform.Android)
                platform = Platforms.Android;
            else if(DeviceInfo.Platform == DevicePlatform.iOS)
                platform = Platforms.iOS;
            else
                throw new PlatformNotSupportedException();
            deviceType = DeviceInfo.DeviceType;
            // An unknown device type is reported and then treated as Physical, so DeviceType<T>
            // returns its physical argument.
            if(deviceType == Microsoft.Maui.Devices.DeviceType.Unknown) {
                DiagnosticsHelper.ThrowWarning("DeviceType is unknown.");
                deviceType = Microsoft.Maui.Devices.DeviceType.Physical;
            }
            // Any idiom other than Phone or Tablet, such as desktop, is reported and treated as
            // Phone.
            if(DeviceInfo.Idiom == DeviceIdiom.Phone)
                idiom = Idioms.Phone;
            else if(DeviceInfo.Idiom == DeviceIdiom.Tablet)
                idiom = Idioms.Tablet;
            else {
                DiagnosticsHelper.ThrowWarning("Device Idiom is not supported.");
                idiom = Idioms.Phone;
            }
        }

        public static bool Android { get { return platform == Platforms.Android; } }
        public static bool iOS { get { return platform == Platforms.iOS; } }
        public static bool Phone { get { return idiom == Idioms.Phone; } }
        public static bool Tablet { get { return idiom == Idioms.Tablet; } }
        public static bool Simulator { get { return deviceType == Microsoft.Maui.Devices.DeviceType.Virtual; } }
        /// <summary>
        /// DisplayOrientation also has an Unknown value, in which case both Landscape and Portrait
        /// are false.
        /// </summary>
        public static bool Landscape { get { return DisplayHelper.Orientation == DisplayOrientation.Landscape; } }
        public static bool Portrait { get { return DisplayHelper.Orientation == DisplayOrientation.Portrait; } }

        /// <summary>
        /// Chooses from the platform cached at type initialization; the argument order is Android
        /// first, then iOS.
        /// </summary>
        public static T Platform<T>(T android, T iOS) {
            switch(platform) {
                case Platforms.iOS: return iOS;
                case Platforms.Android: return android;
            }
            throw new NotSupportedException();
        }
        public static T Idiom<T>(T phone, T tablet) {
            switch(idiom) {
                case Idioms.Phone: return phone;
                case Idioms.Tablet: return tablet;
            }
            throw new NotSupportedException();
        }
        /// <summary>
        /// Note the argument order: simulator comes first, but the switch tests Physical first.
        /// </summary>
        public static T DeviceType<T>(T simulator, T physical) {
            switch(deviceType) {
                case Microsoft.Maui.Devices.DeviceType.Physical: return physical;
                case Microsoft.Maui.Devices.DeviceType.Virtual: return simulator;
            }
            throw new NotSupportedException();
        }
        /// <summary>
        /// Any orientation other than Landscape, including Unknown, yields the portrait argument.
        /// </summary>
        public static T Orientation<T>(T portrait, T landscape) {
            return Landscape ? landscape : portrait;
        }
        /// <summary>
        /// The listener is handed to WeakSubscriber.Create instead of being captured by the lambda,
        /// and staticHandler receives it as x. The event sender and args are dropped. The removal
        /// lambda detaches h.Handler from MainDisplayInfoChanged. The returned object is the
        /// subscription handle, and the handler is attached only after it is built.
        /// </summary>
        public static IDisposable OrientationChanged<T>(T listener, Action<T> staticHandler) where T : class {
            var handler = WeakSubscriber.Create<T, DisplayInfoChangedEventArgs, EventHandler<DisplayInfoChangedEventArgs>>(
            listener,
            (x, s, e) => staticHandler(x),
            (h, o) => DisplayHelper.MainDisplayInfoChanged -= h.Handler,
            x => new EventHandler<DisplayInfoChangedEventArgs>(x.OnEvent));
            DisplayHelper.MainDisplayInfoChanged += handler.Handler;
            return handler;
        }
        /// <summary>
        /// For value types each bucket value is nullable, and null means unset. Omitted thresholds
        /// fall back to the Default fields.
        /// </summary>
        public static T DisplaySize<T>(T? extraSmall = null, T? small = null, T? medium = null, T? large = null, T? extraLarge = null, Size? smallThreshold = null, Size? mediumThreshold = null, Size? largeThreshold = null, Size? extraLargeThreshold = null) where T : struct {
            return DisplaySizeCore(extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold, mediumThreshold ?? DefaultScreenMediumThreshold, largeThreshold ?? DefaultScreenLargeThreshold, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold);
        }
        /// <summary>
        /// For reference types, null is passed as the unset marker, so a null argument counts as
        /// unset, as in the struct version.
        /// </summary>
        public static T DisplaySize<T>(T extraSmall = default, T small = default, T medium = default, T large = default, T extraLarge = default, Size? smallThreshold = null, Size? mediumThreshold = null, Size? largeThreshold = null, Size? extraLargeThreshold = null) where T : class {
            return DisplaySizeCore(null, extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold, mediumThreshold ?? DefaultScreenMediumThreshold, largeThreshold ?? DefaultScreenLargeThreshold, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold);
        }
        /// <summary>
        /// Compares only the current width against each threshold's Width. ScreenHeight does the
        /// same with heights.
        /// </summary>
        public static T ScreenWidth<T>(T? extraSmall = null, T? small = null, T? medium = null, T? large = null, T? extraLarge = null, double? smallThreshold = null, double? mediumThreshold = null, double? largeThreshold = null, double? extraLargeThreshold = null) where T : struct {
            return ScreenSizeCore(DisplayHelper.CurrentScreenWidth, extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold.Width, mediumThreshold ?? DefaultScreenMediumThreshold.Width, largeThreshold ?? DefaultScreenLargeThreshold.Width, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold.Width);
        }
        public static T ScreenWidth<T>(T extraSmall = default, T small = default, T medium = default, T large = default, T extraLarge = default, double? smallThreshold = null, double? mediumThreshold = null, double? largeThreshold = null, double? extraLargeThreshold = null) where T : class {
            return ScreenSizeCore(DisplayHelper.CurrentScreenWidth, null, extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold.Width, mediumThreshold ?? DefaultScreenMediumThreshold.Width, largeThreshold ?? DefaultScreenLargeThreshold.Width, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold.Width);
        }
        public static T ScreenHeight<T>(T? extraSmall = null, T? small = null, T? medium = null, T? large = null, T? extraLarge = null, double? smallThreshold = null, double? mediumThreshold = null, double? largeThreshold = null, double? extraLargeThreshold = null) where T : struct {
            return ScreenSizeCore(DisplayHelper.CurrentScreenHeight, extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold.Height, mediumThreshold ?? DefaultScreenMediumThreshold.Height, largeThreshold ?? DefaultScreenLargeThreshold.Height, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold.Height);
        }
        public static T ScreenHeight<T>(T extraSmall = default, T small = default, T medium = default, T large = default, T extraLarge = default, double? smallThreshold = null, double? mediumThreshold = null, double? largeThreshold = null, double? extraLargeThreshold = null) where T : class {
            return ScreenSizeCore(DisplayHelper.CurrentScreenHeight, null, extraSmall, small, medium, large, extraLarge,
                smallThreshold ?? DefaultScreenSmallThreshold.Height, mediumThreshold ?? DefaultScreenMediumThreshold.Height, largeThreshold ?? DefaultScreenLargeThreshold.Height, extraLargeThreshold ?? DefaultScreenExtraLargeThreshold.Height);
        }

        /// <summary>
        /// A bucket matches only if both width and height reach its threshold. Example with the
        /// defaults: a 400x900 display fails extra large (768 wide) and large (428 wide) but passes
        /// medium (375x732). It returns medium, else small, else extraSmall, else large, else
        /// extraLarge. If all five are null it returns default(T).
        /// </summary>
        static T DisplaySizeCore<T>(T? extraSmall, T? small, T? medium, T? large, T? extraLarge, Size? smallThreshold, Size? mediumThreshold, Size? largeThreshold, Size? extraLargeThreshold) where T : struct {
            var displaySize = DisplayHelper.DisplaySize;
            var extraLargeThresholdValue = extraLargeThreshold ?? DefaultScreenExtraLargeThreshold;
            var largeThresholdValue = largeThreshold ?? DefaultScreenLargeThreshold;
            var mediumThresholdValue = mediumThreshold ?? DefaultScreenMediumThreshold;
            var smallThresholdValue = smallThreshold ?? DefaultScreenSmallThreshold;
            if(displaySize.Width >= extraLargeThresholdValue.Width && displaySize.Height >= extraLargeThresholdValue.Height)
                return extraLarge ?? large ?? medium ?? small ?? extraSmall ?? default;
            if(displaySize.Width >= largeThresholdValue.Width && displaySize.Height >= largeThresholdValue.Height)
                return large ?? medium ?? small ?? extraSmall ?? extraLarge ?? default;
            if(displaySize.Width >= mediumThresholdValue.Width && displaySize.Height >= mediumThresholdValue.Height)
                return medium ?? small ?? extraSmall ?? large ?? extraLarge ?? default;
            if(displaySize.Width >= smallThresholdValue.Width && displaySize.Height >= smallThresholdValue.Height)
                return small ?? extraSmall ?? medium ?? large ?? extraLarge ?? default;
            return extraSmall ?? small ?? medium ?? large ?? extraLarge ?? default;
        }
        /// <summary>
        /// Same bucket tests as the struct version, but an argument counts as unset when it is
        /// reference-equal to unsetValue. With a non-null marker, a null argument counts as set and
        /// can be returned.
        /// </summary>
        internal static T DisplaySizeCore<T>(object unsetValue, T extraSmall, T small, T medium, T large, T extraLarge, Size? smallThreshold, Size? mediumThreshold, Size? largeThreshold, Size? extraLargeThreshold) where T : class {
            var displaySize = DisplayHelper.DisplaySize;
            var extraLargeThresholdValue = extraLargeThreshold ?? DefaultScreenExtraLargeThreshold;
            var largeThresholdValue = largeThreshold ?? DefaultScreenLargeThreshold;
            var mediumThresholdValue = mediumThreshold ?? DefaultScreenMediumThreshold;
            var smallThresholdValue = smallThreshold ?? DefaultScreenSmallThreshold;
            if(displaySize.Width >= extraLargeThresholdValue.Width && displaySize.Height >= extraLargeThresholdValue.Height)
                return GetFirstNotNull(unsetValue, extraLarge, large, medium, small, extraSmall);
            if(displaySize.Width >= largeThresholdValue.Width && displaySize.Height >= largeThresholdValue.Height)
                return GetFirstNotNull(unsetValue, large, medium, small, extraSmall, extraLarge);
            if(displaySize.Width >= mediumThresholdValue.Width && displaySize.Height >= mediumThresholdValue.Height)
                return GetFirstNotNull(unsetValue, medium, small, extraSmall, large, extraLarge);
            if(displaySize.Width >= smallThresholdValue.Width && displaySize.Height >= smallThresholdValue.Height)
                return GetFirstNotNull(unsetValue, small, extraSmall, medium, large, extraLarge);
            return GetFirstNotNull(unsetValue, extraSmall, small, medium, large, extraLarge);
        }
        /// <summary>
        /// Example with default width thresholds 360/375/428/768: a width of 390 is below 428 but
        /// at least 375, so medium is chosen. An exact match counts as reaching the threshold, so
        /// 768 picks extraLarge.
        /// </summary>
        static T ScreenSizeCore<T>(double currentScreenSize, T? extraSmall, T? small, T? medium, T? large, T? extraLarge, double smallThreshold, double mediumThreshold, double largeThreshold, double extraLargeThreshold) where T : struct {
            if(currentScreenSize >= extraLargeThreshold)
                return extraLarge ?? large ?? medium ?? small ?? extraSmall ?? default;
            if(currentScreenSize >= largeThreshold)
                return large ?? medium ?? small ?? extraSmall ?? extraLarge ?? default;
            if(currentScreenSize >= mediumThreshold)
                return medium ?? small ?? extraSmall ?? large ?? extraLarge ?? default;
            if(currentScreenSize >= smallThreshold)
                return small ?? extraSmall ?? medium ?? large ?? extraLarge ?? default;
            return extraSmall ?? small ?? medium ?? large ?? extraLarge ?? default;
        }
        internal static T ScreenSizeCore<T>(double currentScreenSize, object unsetValue, T extraSmall, T small, T medium, T large, T extraLarge, double smallThreshold, double mediumThreshold, double largeThreshold, double extraLargeThreshold) where T : class {
            if(currentScreenSize >= extraLargeThreshold)
                return GetFirstNotNull(unsetValue, extraLarge, large, medium, small, extraSmall);
            if(currentScreenSize >= largeThreshold)
                return GetFirstNotNull(unsetValue, large, medium, small, extraSmall, extraLarge);
            if(currentScreenSize >= mediumThreshold)
                return GetFirstNotNull(unsetValue, medium, small, extraSmall, large, extraLarge);
            if(currentScreenSize >= smallThreshold)
                return GetFirstNotNull(unsetValue, small, extraSmall, medium, large, extraLarge);
            return GetFirstNotNull(unsetValue, extraSmall, small, medium, large, extraLarge);
        }

        /// <summary>
        /// Compares with != on object, which is reference equality even for types that overload ==.
        /// It returns the first argument that is not the marker, or null when all five are.
        /// </summary>
        static T GetFirstNotNull<T>(object nullValue, T v1, T v2, T v3, T v4, T v5) where T : class {
            if(v1 != nullValue)
                return v1;
            if(v2 != nullValue)
                return v2;
            if(v3 != nullValue)
                return v3;
            if(v4 != nullValue)
                return v4;
            if(v5 != nullValue)
                return v5;
            return default(T);
        }
    }
}
