/*
 * Base for event managers that connect event sources to IWeakEventListener objects without keeping
 * either alive: handlers maps a weak key for each source to weak keys for its listeners.
 * Subclasses keep one instance per type through GetCurrentManager and SetCurrentManager, subscribe
 * to the real event in StartListening, and forward each raised event to DeliverEvent. Adds and
 * removes go through DoIfNotLocked; when its second delegate runs instead, the call is queued and
 * replayed after DeliverEvent's locked pass. Every add, remove and delivery counts toward a
 * periodic sweep of dead references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Maui.Core.Internal {
    public abstract class WeakEventManager {
        /// <summary>
        /// Wraps an object in a WeakReference so it can key a dictionary; equality compares the
        /// current targets with object.Equals.
        /// </summary>
        internal class WeakReferenceKey {
            private int? hashCode;
            private WeakReference reference;
            public object Value { get { return reference.Target; } }
            public bool IsAlive { get { return Value != null; } }
            public WeakReferenceKey(object obj) {
                reference = new WeakReference(obj);
            }
            /// <summary>
            /// The hash is fixed on first use, so a key keeps its bucket after its target is
            /// collected; a key already dead at first use hashes to int.MinValue.
            /// </summary>
            public override int GetHashCode() {
                if(!hashCode.HasValue)
                    hashCode = IsAlive ? Value.GetHashCode() : int.MinValue;
                return hashCode.Value;
            }
            public override bool Equals(object obj) {
                WeakReferenceKey key = obj as WeakReferenceKey;
                // Lookups build a fresh key for the same object, which matches the stored key
                // because targets are compared, not the wrappers.
                return key != null ? object.Equals(reference.Target, key.reference.Target) : false;
            }
        }

        #region InnerClass ImmediateActionsManager
        internal class ImmediateActionsManager {
            Queue<Action> actionsQueue = new Queue<Action>();
            public void ExecuteActions() {
                if(actionsQueue.Count == 0)
                    return;
                // Only actions queued before this call run: one enqueued while the loop runs lands
                // after lastAction and waits for the next call.
                Action lastAction = actionsQueue.Last();
                while(true) {
                    Action action = actionsQueue.Dequeue();
                    action();
                    if(action == lastAction)
                        return;
                }
            }

            public void EnqueueAction(Action action) {
                actionsQueue.Enqueue(action);
            }
        }
        #endregion

        /// <summary>
        /// Static and shared by all manager types, holding one instance per concrete manager type.
        /// </summary>
        static Dictionary<Type, WeakEventManager> managers = new Dictionary<Type, WeakEventManager>();

        readonly Locker addRemoveListenerLocker = new Locker();
        readonly ImmediateActionsManager actionsManager = new ImmediateActionsManager();
        /// <summary>
        /// Maps each source key to its listener keys; every source with an entry here has been
        /// passed to StartListening.
        /// </summary>
        readonly Dictionary<WeakReferenceKey, List<WeakReferenceKey>> handlers = new Dictionary<WeakReferenceKey, List<WeakReferenceKey>>();

        int operationsSinceLastCleanUpCount;

        protected abstract void StartListening(object source);
        protected abstract void StopListening(object source);

        protected WeakEventManager() { }

        protected void DeliverEvent(object sender, EventArgs args) {
            addRemoveListenerLocker.DoLockedAction(() => {
                // Listeners whose targets were collected give null and are skipped; their keys
                // stay in the list until CleanUp.
                foreach(var handler in handlers[new WeakReferenceKey(sender)]){
                    IWeakEventListener targetListener = handler.Value as IWeakEventListener;
                    if(targetListener != null)
                        targetListener.ReceiveWeakEvent(GetType(), sender, args);
                }
            });
            CleanUpIfNeeded();
            // Adds and removes queued during the locked pass replay here, after the pass over the
            // listener list has ended.
            actionsManager.ExecuteActions();
        }
        protected void ProtectedAddListener(object source, IWeakEventListener listener) {
            addRemoveListenerLocker.DoIfNotLocked(() => {
                List<WeakEventManager.WeakReferenceKey> list;
                WeakEventManager.WeakReferenceKey key = new WeakEventManager.WeakReferenceKey(source);
                // The first listener for a source creates its list and subscribes to the source;
                // later ones only append, so a listener added twice appears twice.
                if(!handlers.TryGetValue(key, out list)) {
                    list = new List<WeakEventManager.WeakReferenceKey>();
                    handlers.Add(key, list);
                    StartListening(source);
                }
                list.Add(new WeakEventManager.WeakReferenceKey(listener));
                CleanUpIfNeeded();
            } ,() => { actionsManager.EnqueueAction(() => ProtectedAddListener(source, listener)); } );
        }
        protected void ProtectedRemoveListener(object source, IWeakEventListener listener) {
            addRemoveListenerLocker.DoIfNotLocked(() => {
                List<WeakEventManager.WeakReferenceKey> list;
                WeakEventManager.WeakReferenceKey key = new WeakEventManager.WeakReferenceKey(source);
                if(handlers.TryGetValue(key, out list)) {
                    // Remove drops only the first matching entry, so a listener added twice must
                    // be removed twice; StopListening runs once the list is empty.
                    list.Remove(new WeakEventManager.WeakReferenceKey(listener));
                    if(list.Count == 0) {
                        StopListening(source);
                        handlers.Remove(key);
                    }
                }
                CleanUpIfNeeded();

            }, () => { actionsManager.EnqueueAction(() => ProtectedRemoveListener(source, listener)); });
        }

        void CleanUpIfNeeded() {
            // Incremented by each add, remove and delivery; the 1025th operation pushes it past
            // 1024, resets it to 0 and triggers a sweep.
            operationsSinceLastCleanUpCount++;
            if(operationsSinceLastCleanUpCount > 1024) {
                operationsSinceLastCleanUpCount = 0;
                CleanUp();
            }
        }

        /// <summary>
        /// Dead listeners are removed from live sources' lists, walking backward so RemoveAt
        /// doesn't shift unvisited items; dead sources are gathered first and removed afterward,
        /// since the dictionary can't change during its foreach.
        /// </summary>
        void CleanUp() {
            List<WeakEventManager.WeakReferenceKey> emptyReferences = new List<WeakReferenceKey>();
            foreach(KeyValuePair<WeakReferenceKey, List<WeakReferenceKey>> current in handlers) {
                if(current.Key.IsAlive) {
                    int count = current.Value.Count;
                    for(int i = count - 1; i >= 0; i--) {
                        if(!current.Value[i].IsAlive) {
                            current.Value.RemoveAt(i);
                        }
                    }
                    continue;
                }
                emptyReferences.Add(current.Key);
            }
            foreach(WeakEventManager.WeakReferenceKey wr in emptyReferences) {
                handlers.Remove(wr);
            }
        }

        internal Dictionary<WeakReferenceKey, List<WeakReferenceKey>> TestHandlers { get { return handlers; } }
        /// <summary>
        /// Setting the counter to 1024 makes the next add, remove or delivery run a sweep.
        /// </summary>
        internal int TestOperationsSinceLastCleanUpCount { get { return operationsSinceLastCleanUpCount; } set { operationsSinceLastCleanUpCount = value; } }

        protected static WeakEventManager GetCurrentManager(Type managerType)
        {
            WeakEventManager manager;
            if (managers.TryGetValue(managerType, out manager))
                return manager;

            return null;
        }
        protected static void SetCurrentManager(Type managerType, WeakEventManager manager)
        {
            // Add throws ArgumentException if the type is already registered, so callers check
            // GetCurrentManager first.
            managers.Add(managerType, manager);
        }
    }
}
