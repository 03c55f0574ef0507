/*
 * Helpers that raise warning exceptions and that run code while capturing, rather than
 * propagating, any exception it throws.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace DevExpress.Maui.Core.Internal {
    public static class DiagnosticsHelper {
        [DebuggerHidden]
        public static void ThrowWarning(string message) {
            message = CorrectMessage(message);
            throw new WarningException($"{message} You can skip this exception.");
        }
        /// <summary>
        /// Adds a trailing period only when one is missing: "Bad value" becomes "Bad value.", and
        /// ThrowWarning then appends its suffix.
        /// </summary>
        static string CorrectMessage(string message) {
            return message.LastOrDefault() == '.' ? message : $"{message}.";
        }
        [DebuggerHidden]
        public static void DoSafe(Action action, out Exception exception) {
            exception = null;
            try {
                action();
            }
            catch(Exception e) {
                exception = e;
            }
        }
        /// <summary>
        /// On failure this returns default(T), null or 0, so callers must read exception to tell a
        /// failure from a real default result.
        /// </summary>
        [DebuggerHidden]
        public static T DoSafe<T>(Func<T> action, out Exception exception) {
            exception = null;
            try {
                return action();
            }
            catch(Exception e) {
                exception = e;
                return default(T);
            }
        }
    }
}
