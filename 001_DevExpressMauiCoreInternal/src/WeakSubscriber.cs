/*
 * Lets an object handle events without the event source keeping it alive. Create builds a
 * Subscriber that holds the owner by weak reference. It asks createHandler to wrap the subscriber,
 * as an IHandler, into the THandler exposed as Handler for the caller to attach. Each event goes
 * to eventHandler with the owner while the owner lives; once the owner is gone, unsubscribe is
 * called with the subscriber and the event source.
 */
using System;
using DevExpress.Utils;

namespace DevExpress.Maui.Core.Internal {
    public static class WeakSubscriber {
        public static ISubscriber<THandler> Create<TOwner, TEventArgs, THandler>(TOwner eventHandlerOwner, Action<TOwner, object, TEventArgs> eventHandler, Action<ISubscriber<THandler>, object> unsubscribe, Func<IHandler<TEventArgs>, THandler> createHandler) where TOwner : class {
            Guard.ArgumentNotNull(eventHandlerOwner, "eventHandlerOwner");
            return new Subscriber<TOwner, TEventArgs, THandler>(eventHandlerOwner, eventHandler, unsubscribe, createHandler);
        }
        class Subscriber<TOwner, TEventArgs, THandler> : ISubscriber<THandler>, IHandler<TEventArgs> where TOwner : class {
          
            readonly Action<ISubscriber<THandler>, object> unsubscribe;
            /// <summary>
            /// If this delegate captures the owner, the owner is held strongly and the weak
            /// reference no longer helps.
            /// </summary>
            readonly Action<TOwner, object, TEventArgs> eventHandler;
            WeakReference eventHandlerOwner;
       
            public THandler Handler { get; private set; }

            public Subscriber(TOwner eventHandlerOwner, Action<TOwner, object, TEventArgs> eventHandler,  Action<ISubscriber<THandler>, object> unsubscribe, Func<IHandler<TEventArgs>, THandler> createHandlerFunction) {
                this.eventHandlerOwner = new WeakReference(eventHandlerOwner);
                this.eventHandler = eventHandler;
                this.unsubscribe = unsubscribe;
                Handler = createHandlerFunction(this);
            }

            /// <summary>
            /// Clears the owner reference, so the next event goes to unsubscribe instead of the
            /// handler.
            /// </summary>
            public void Dispose() {
                eventHandlerOwner = null;
            }

            public void OnEvent(object source, TEventArgs eventArgs) {
                TOwner owner = eventHandlerOwner?.Target as TOwner;
                if(owner != null)
                    eventHandler(owner, source, eventArgs);
                else
                    unsubscribe(this, source);
            }
        }
        public interface IHandler<TEventArgs> {
            void OnEvent(object source, TEventArgs eventArgs);
        }
        public interface ISubscriber<THandler> : IDisposable {
            THandler Handler { get; }
        }
    }
}
