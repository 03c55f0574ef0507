/*
 * Memoizes PropertyAccessor instances by object type and member name and builds each one once with
 * no type provider. A null result from Create is stored as well, so a failed lookup is never
 * retried.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.Collections.Generic;

    public class PropertyAccessorCache {
        readonly Dictionary<Type, Dictionary<string, PropertyAccessor>> cache = new Dictionary<Type, Dictionary<string, PropertyAccessor>>();
        public PropertyAccessor GetAccessor(Type objectType, string propertyName) {
            Dictionary<string, PropertyAccessor> dict;
            if(!cache.TryGetValue(objectType, out dict)) {
                dict = new Dictionary<string, PropertyAccessor>();
                cache[objectType] = dict;
            }
            PropertyAccessor result;
            if(!dict.TryGetValue(propertyName, out result)) {
                result = PropertyAccessor.Create(objectType, propertyName, null);
                dict[propertyName] = result;
            }
            return result;
        }
    }
}
