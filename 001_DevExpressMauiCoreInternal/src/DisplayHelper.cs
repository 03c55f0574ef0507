/*
 * Reads the main display's size and orientation, from DeviceDisplay.Current unless
 * TestSetDeviceDisplay has supplied an override.
 */
using System;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core.Internal {
    public static class DisplayHelper {
        static IDeviceDisplay deviceDisplay;
        static IDeviceDisplay DeviceDisplay => deviceDisplay ?? Microsoft.Maui.Devices.DeviceDisplay.Current;
        public static DisplayOrientation Orientation => DeviceDisplay.MainDisplayInfo.Orientation;
        /// <summary>
        /// Pixels divided by density give device-independent units: 1080 pixels at density 2.625
        /// give about 411.4.
        /// </summary>
        public static double CurrentScreenWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        public static double CurrentScreenHeight => DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        /// <summary>
        /// Outside portrait the two sides are swapped, so a landscape reading of 800 by 400 gives
        /// Size(400, 800).
        /// </summary>
        public static Size DisplaySize => DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait ? new Size(CurrentScreenWidth, CurrentScreenHeight) : new Size(CurrentScreenHeight, CurrentScreenWidth);
        /// <summary>
        /// Handlers attach to whichever display is current at the moment they are added.
        /// </summary>
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged {
            add => DeviceDisplay.MainDisplayInfoChanged += value;
            remove => DeviceDisplay.MainDisplayInfoChanged -= value;
        }
        internal static void TestSetDeviceDisplay(IDeviceDisplay x) =>
            deviceDisplay = x;
    }
}
