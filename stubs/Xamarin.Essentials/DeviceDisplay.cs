// Stand-in for the Xamarin.Essentials package: only the members BRINOREL calls, working on the stand-in phone.
using System;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(DisplayOrientation orientation)
        {
            Orientation = orientation;
        }

        public DisplayOrientation Orientation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Nothing in this stub raises this event. Xamarin.Essentials raises it when the main
        /// display's orientation or metrics change.
        /// </summary>
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
