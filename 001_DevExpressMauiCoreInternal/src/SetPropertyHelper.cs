/*
 * Stores a new value only when it differs by EqualityComparer<T>.Default, then runs an optional
 * callback; each overload returns whether the value changed.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Maui.Core.Internal {
    public static class SetPropertyHelper {
        public static bool Set<T>(ref T storage, T value) {
            return SetCore(ref storage, value);
        }
        public static bool Set<T>(ref T storage, T value, Action changedCallback) {
            if(!SetCore(ref storage, value))
                return false;
            changedCallback();
            return true;
        }
        public static bool Set<T>(ref T storage, T value, Action<T> changedCallback) {
            T oldValue = storage;
            if(!SetCore(ref storage, value))
                return false;
            changedCallback(oldValue);
            return true;
        }
        /// <summary>
        /// The callback runs after storage is updated: with storage 5, setting 7 stores 7 and calls
        /// back with (5, 7), while setting 5 returns false and skips the callback.
        /// </summary>
        public static bool Set<T>(ref T storage, T value, Action<T, T> changedCallback) {
            T oldValue = storage;
            if(!SetCore(ref storage, value))
                return false;
            changedCallback(oldValue, value);
            return true;
        }
        private static bool SetCore<T>(ref T storage, T value) {
            if(EqualityComparer<T>.Default.Equals(value, storage))
                return false;
            storage = value;
            return true;
        }
    }
}
