/*
 * Specializes WeakEventHandler for PropertyChanging events by passing the owner and callback plus
 * two static delegates that all instances share.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.ComponentModel;
    using DevExpress.Data.Utils;

    public class PropertyChangingWeakEventHandler<TOwner> : WeakEventHandler<TOwner, PropertyChangingEventArgs, PropertyChangingEventHandler> where TOwner : class {
        /// <summary>
        /// The first delegate casts the source to INotifyPropertyChanging and removes the handler's
        /// Handler from PropertyChanging; the second builds the delegate from OnEvent.
        /// </summary>
        static Action<WeakEventHandler<TOwner, PropertyChangingEventArgs, PropertyChangingEventHandler>, object> action =
            (h, o) => ((INotifyPropertyChanging)o).PropertyChanging -= h.Handler;
        static Func<WeakEventHandler<TOwner, PropertyChangingEventArgs, PropertyChangingEventHandler>, PropertyChangingEventHandler> create =
            h => h.OnEvent;
        public PropertyChangingWeakEventHandler(TOwner owner, Action<TOwner, object, PropertyChangingEventArgs> onEventAction)
            : base(owner, onEventAction, action, create) {
        }
    }
}
