/*
 * Event data for a view invalidation, carrying an IsThemeChanged flag fixed at construction.
 */
using System;

namespace DevExpress.Maui.Core.Internal
{
    public class DXViewInvalidateEventArgs : EventArgs
    {
        public bool IsThemeChanged { get; }
        public DXViewInvalidateEventArgs(bool isThemeChanged)
        {
            IsThemeChanged = isThemeChanged;
        }
    }
}
