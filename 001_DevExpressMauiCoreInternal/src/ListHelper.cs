/*
 * Small list utilities: AreEqual compares two lists position by position, and Find returns the
 * first element matching a predicate or default(T) when none does.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Maui.Core.Internal {
    public static class ListHelper {
        public static bool AreEqual<T>(IList<T> list1, IList<T> list2) {
            // Two null lists are equal; a null and a non-null list are not.
            if(list1 == null || list2 == null)
                return list1 == list2;
            if(list1.Count != list2.Count)
                return false;
            for(int i = 0; i < list1.Count; i++) {
                // Casting to object makes this a reference comparison, so equal but distinct
                // string instances count as different.
                if((object)list1[i] != (object)list2[i])
                    return false;
            }
            return true;
        }
        public static T Find<T>(IList<T> list, Predicate<T> match) {
            if(match == null) {
                throw new ArgumentNullException("match");
            }

            for(int i = 0; i < list.Count; i++) {
                if(match(list[i])) {
                    return list[i];
                }
            }
            return default(T);
        }

    }
}
