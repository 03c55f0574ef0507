/*
 * Base INotifyPropertyChanged implementation that GridFilter derives from to raise
 * PropertyChanged.
 */
namespace DevExpress.Maui.DataGrid.Internal {
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class NotificationObject : INotifyPropertyChanged {
        public NotificationObject() {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, the compiler passes the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
