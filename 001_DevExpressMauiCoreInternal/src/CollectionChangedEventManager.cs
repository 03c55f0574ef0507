/*
 * Lets IWeakEventListener objects receive CollectionChanged events from INotifyCollectionChanged
 * sources through WeakEventManager, which holds both sides by weak reference. AddListener and
 * RemoveListener go to one shared manager instance. The base class calls StartListening when a
 * source gets its first listener and StopListening after its last one is removed, and
 * OnCollectionChanged hands each raised event to DeliverEvent.
 */
using System;
using System.Collections.Specialized;

namespace DevExpress.Maui.Core.Internal {
    public class CollectionChangedEventManager : WeakEventManager {
        private CollectionChangedEventManager() { }

        public static void AddListener(INotifyCollectionChanged source, IWeakEventListener listener) {
             CurrentManager.ProtectedAddListener(source, listener);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
            DeliverEvent(sender, args);
        }

        public static void RemoveListener(INotifyCollectionChanged source, IWeakEventListener listener) {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        protected override void StartListening(object source) {
            INotifyCollectionChanged typedSource = (INotifyCollectionChanged)source;
            typedSource.CollectionChanged += OnCollectionChanged;
        }

        protected override void StopListening(object source) {
            INotifyCollectionChanged typedSource = (INotifyCollectionChanged)source;
            typedSource.CollectionChanged -= OnCollectionChanged;
        }

        /// <summary>
        /// Created on first use and stored in the base class's static per-type table, so every call
        /// shares one handler table; a second registration of this type would throw, since
        /// SetCurrentManager uses Dictionary.Add.
        /// </summary>
        static CollectionChangedEventManager CurrentManager {
            get {
                Type managerType = typeof(CollectionChangedEventManager);
                CollectionChangedEventManager currentManager = (CollectionChangedEventManager)GetCurrentManager(managerType);
                if(currentManager == null) {
                    currentManager = new CollectionChangedEventManager();
                    SetCurrentManager(managerType, currentManager);
                }
                return currentManager;
            }
        }
    }
}
