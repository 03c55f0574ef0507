/*
 * Lets IWeakEventListener objects receive PropertyChanged events from INotifyPropertyChanged
 * sources through WeakEventManager, which holds sources and listeners weakly. The source is
 * subscribed when its first listener arrives and unsubscribed when its last is removed, and each
 * raised event reaches the source's listeners through DeliverEvent. The propertyName argument is
 * only checked, never used to filter events.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Maui.Core.Internal {
    public class PropertyChangedEventManager : WeakEventManager {
        private PropertyChangedEventManager() { }

        /// <summary>
        /// Only a null or empty name passes; any other throws NotImplementedException, so a
        /// listener always receives every property change of its source.
        /// </summary>
        static void CheckPropertyName(string propertyName) {
            if(!string.IsNullOrEmpty(propertyName))
                throw new NotImplementedException();
        }

        public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName) {
            CheckPropertyName(propertyName);
            CurrentManager.ProtectedAddListener(source, listener);
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs args) {
            DeliverEvent(sender, args);
        }

        public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName) {
            CheckPropertyName(propertyName);
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        protected override void StartListening(object source) {
            INotifyPropertyChanged typedSource = (INotifyPropertyChanged)source;
            typedSource.PropertyChanged += OnPropertyChanged;
        }

        protected override void StopListening(object source) {
            INotifyPropertyChanged typedSource = (INotifyPropertyChanged)source;
            typedSource.PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>
        /// Created lazily and kept in the base class's static per-type table, so all AddListener
        /// and RemoveListener calls share one handler table.
        /// </summary>
        static PropertyChangedEventManager CurrentManager {
            get {
                Type managerType = typeof(PropertyChangedEventManager);
                PropertyChangedEventManager currentManager = (PropertyChangedEventManager)GetCurrentManager(managerType);
                if(currentManager == null) {
                    currentManager = new PropertyChangedEventManager();
                    SetCurrentManager(managerType, currentManager);
                }
                return currentManager;
            }
        }
    }
}
