/*
 * Returns an exception's message for validation display. When a reflection call wrapped the real
 * error in a TargetInvocationException, the inner exception's message is used instead; only one
 * level is unwrapped.
 */
using System;
using System.Reflection;

namespace DevExpress.Maui.Core.Internal {
    public class ExceptionValidationMessageHelper {
        public static string GetMessage(Exception ex) {
            var message = ex.Message;
            var targetInvocationException = ex as TargetInvocationException;
            if(targetInvocationException != null) {
                if(targetInvocationException.InnerException != null)
                    message = targetInvocationException.InnerException.Message;
            }
            return message;
        }
    }
}
