/*
 * Runs an action inline when no dispatch is required, otherwise posts it through Dispatch, so it
 * may run later.
 */
using System;
using Microsoft.Maui.Dispatching;

namespace DevExpress.Maui.Core.Internal {
    public static class DispatcherExtensions {
        public static void DispatchIfRequired(this IDispatcher dispatcher, Action action) {
            if(dispatcher.IsDispatchRequired)
                dispatcher.Dispatch(action);
            else
                action();
        }
    }
}
