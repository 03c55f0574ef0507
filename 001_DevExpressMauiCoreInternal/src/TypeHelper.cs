/*
 * Reflection helpers that decide whether a type is numeric and find the element type of list-like
 * types. GetRowType is the main path: it prefers the type of a non-object indexer named Item and
 * otherwise falls back to the generic argument of IList<T>, then IEnumerable<T>, treating object
 * as no answer. The generic-argument lookups match either the generic interface itself or any type
 * implementing it, taking the first match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Utils;

namespace DevExpress.Maui.Core.Internal
{
    public static class TypeHelper
    {
        /// <summary>
        /// Enums count as numbers; bool, char and nullable types such as int? do not, since only
        /// the exact types listed match.
        /// </summary>
        public static bool IsNumberType(System.Type type) {
            if (type == typeof(int) ||
                type == typeof(long) ||
                type == typeof(float) ||
                type == typeof(double) ||
                type == typeof(decimal) ||
                type == typeof(byte) ||
                type == typeof(short) ||
                type == typeof(ushort) ||
                type == typeof(uint) ||
                type == typeof(sbyte) ||
                type == typeof(ulong) ||
                type.GetTypeInfo().IsEnum)
                return true;
            return false;
        }
        #region List related helpers
        /// <summary>
        /// IList&lt;T&gt; is tried before IEnumerable&lt;T&gt;; e.g. string implements only the
        /// latter, so it yields char.
        /// </summary>
        public static Type GetGenericIListTypeArgument(Type elementType) {
            return GetGenericTypeArgument(elementType, typeof(IList<>)) ?? GetGenericTypeArgument(elementType, typeof(IEnumerable<>));
        }
        public static Type GetGenericTypeArgument(Type elementType, Type genericType) {
            if (elementType == null) return null;
            // A type that is itself the interface, e.g. IList<int>, is caught here, because
            // GetInterfaces on an interface does not return that interface.
            if (elementType.IsInterface &&
                elementType.IsGenericType &&
                elementType.GetGenericTypeDefinition() == genericType) {
                return elementType.GetGenericArguments()[0];
            }

            // The first match in GetInterfaces order wins, e.g. List<string> yields string; null
            // when no interface matches.
            foreach (Type type in elementType.GetInterfaces()) {
                if (type.IsGenericType &&
                    type.GetGenericTypeDefinition() == genericType) {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }
        static Type GetGenericIListType(Type listType) {
            Type result = GetGenericIListTypeArgument(listType);
            // Object is treated as unknown, so List<object> gives null.
            if(result == typeof(object)) result = null;
            return result;
        }
        /// <summary>
        /// Only an indexer typed other than object counts: List&lt;Customer&gt; gives Customer,
        /// while ArrayList gives null because its Item returns object.
        /// </summary>
        public static Type GetIndexerPropertyType(Type listType) {
            PropertyInfo[] properties = listType.GetProperties();
            for(int i = 0; i < properties.Length; i++)
                if("Item".Equals(properties[i].Name) && properties[i].PropertyType != typeof(object)) {
                    return properties[i].PropertyType;
                }
            return null;
        }
        /// <summary>
        /// The out flag is true whenever the indexer lookup failed, even if the generic fallback
        /// also returns null.
        /// </summary>
        public static Type GetRowType(Type listType, out bool isGenericIListRowType) {
            isGenericIListRowType = false;
            Type type = TypeHelper.GetIndexerPropertyType(listType);
            if(type == null) {
                type = TypeHelper.GetGenericIListType(listType);
                isGenericIListRowType = true;
            }
            return type;
        }
        /// <summary>
        /// Unlike GetIndexerPropertyType, this also accepts an object-typed Item and returns the
        /// first one GetProperties lists.
        /// </summary>
        public static PropertyInfo GetIndexerProperty(this Type type) {
            PropertyInfo[] properties = type.GetProperties();
            for (int i = 0; i < properties.Length; i++)
                if ("Item".Equals(properties[i].Name)) {
                    return properties[i];
                }
            return null;
        }
        #endregion
        /// <summary>
        /// Same matching as GetGenericTypeArgument, as an extension; e.g. typeof(List&lt;int&gt;)
        /// with ICollection&lt;&gt; gives int.
        /// </summary>
        public static Type GetSingleGenericArgumentType(this Type genericType, Type genericTypeDefinition) {
            if(genericType == null)
                return null;
            if(genericType.IsInterface && genericType.IsGenericType 
                && genericType.GetGenericTypeDefinition() == genericTypeDefinition) {
                return genericType.GetGenericArguments()[0];
            }

            foreach(Type type in genericType.GetInterfaces()) {
                if(type.IsGenericType &&
                    type.GetGenericTypeDefinition() == genericTypeDefinition) {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }
    }
}
