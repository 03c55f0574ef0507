/*
 * Caches everything needed to create, inspect and modify instances of one type: its property
 * descriptors, field and property accessors keyed by name, a constructor helper and a
 * default-value helper. Dictionaries and helpers are created on first use. An accessor is stored
 * only after it resolves, so an unknown name is looked up again on every call. The `Get` and `Set`
 * methods throw `ArgumentException` for unknown names, while the `Try` methods return false,
 * including when the accessor itself throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
namespace DevExpress.Maui.Core.Internal {
    class TypeInfoItem {
        public TypeInfoItem(Type componentType) {
            this.ComponentType = componentType;
            // The descriptor collection is read once per type. Its indexer yields null for an
            // unknown name, which sends `PropertyInfoItem.Create` to plain reflection.
            this.PropertyDescriptors = TypeDescriptor.GetProperties(componentType);
        }
        public Type ComponentType { get; private set; }
        Dictionary<string, FieldInfoItem> Fields { get; set; }
        Dictionary<string, IPropertyInfoItem> Properties { get; set; }
        PropertyDescriptorCollection PropertyDescriptors { get; set; }
        DefaultInfoItem DefaultInfoItem { get; set; }
        ConstructorInfoItem ConstructorInfoItem { get; set; }
        public object CreateInstance() {
            // One `ConstructorInfoItem` serves all three overloads, keeping a delegate for each
            // argument count.
            if(ConstructorInfoItem == null) ConstructorInfoItem = new ConstructorInfoItem(ComponentType);
            return ConstructorInfoItem.CreateInstance();
        }
        public object CreateInstance(object arg) {
            if(ConstructorInfoItem == null) ConstructorInfoItem = new ConstructorInfoItem(ComponentType);
            return ConstructorInfoItem.CreateInstance(arg);
        }
        public object CreateInstance(object arg1, object arg2) {
            if(ConstructorInfoItem == null) ConstructorInfoItem = new ConstructorInfoItem(ComponentType);
            return ConstructorInfoItem.CreateInstance(arg1, arg2);
        }
        public object GetFieldValue(object component, string fieldName) {
            if(Fields == null) Fields = new Dictionary<string, FieldInfoItem>();
            // When the cache yields no item, the field is resolved and the result is stored under
            // its name.
            var info = Fields.Get(fieldName);
            if(info == null) {
                info = FieldInfoItem.Create(ComponentType, fieldName);
                if(info == null) throw new ArgumentException("Invalid field name.");
                Fields[fieldName] = info;
            }
            return info.GetValue(component);
        }
        public bool TryGetFieldValue(object component, string fieldName, out object fieldValue) {
            if(Fields == null) Fields = new Dictionary<string, FieldInfoItem>();
            var info = Fields.Get(fieldName);
            if(info == null) {
                info = FieldInfoItem.Create(ComponentType, fieldName);
                if(info == null)  {
                    fieldValue = null;
                    return false;
                }
                Fields[fieldName] = info;
            }
            // Exceptions from the read, for example a component of the wrong type, become false
            // with a null value.
            try {
                fieldValue = info.GetValue(component);
            }
            catch {
                fieldValue = null;
                return false;
            }
            return true;
        }
        public object GetPropertyValue(object component, string propertyName) {
            if(Properties == null) Properties = new Dictionary<string, IPropertyInfoItem>();
            var info = Properties.Get(propertyName);
            if(info == null) {
                // A name containing a dot is resolved as a path on this component, and the
                // resulting chain is cached under the full dotted name for later components too.
                if(propertyName.Contains('.'))
                    info = ComplexPropertyInfoItem.Create(component, propertyName);
                else
                    info = PropertyInfoItem.Create(ComponentType, propertyName, PropertyDescriptors[propertyName]);
                // Unknown names are not stored, so a later call tries the resolution again.
                if(info == null) throw new ArgumentException("Invalid property name.");
                Properties[propertyName] = info;
            }
            return info.GetValue(component);
        }
        public void SetPropertyValue(object component, string propertyName, object value) {
            if(Properties == null) Properties = new Dictionary<string, IPropertyInfoItem>();
            var info = Properties.Get(propertyName);
            if(info == null) {
                if(propertyName.Contains('.'))
                    info = ComplexPropertyInfoItem.Create(component, propertyName);
                else
                    info = PropertyInfoItem.Create(ComponentType, propertyName, PropertyDescriptors[propertyName]);
                if(info == null) throw new ArgumentException("Invalid property name.");
                Properties[propertyName] = info;
            }
            info.SetValue(component, value);
        }
        /// <summary>
        /// Mirrors `GetPropertyValue`, but both failed resolution and a throwing getter return
        /// false.
        /// </summary>
        public bool TryGetPropertyValue(object component, string propertyName, out object propertyValue) {
            if(Properties == null) Properties = new Dictionary<string, IPropertyInfoItem>();
            var info = Properties.Get(propertyName);
            if(info == null) {
                if(propertyName.Contains('.'))
                    info = ComplexPropertyInfoItem.Create(component, propertyName);
                else
                    info = PropertyInfoItem.Create(ComponentType, propertyName, PropertyDescriptors[propertyName]);
                if(info == null) {
                    propertyValue = null;
                    return false;
                }
                Properties[propertyName] = info;
            }
            try {
                propertyValue = info.GetValue(component);
            }
            catch {
                propertyValue = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// A failed resolution, a failed conversion or a throwing setter all return false. A write
        /// that fails partway does not roll back.
        /// </summary>
        public bool TrySetPropertyValue(object component, string propertyName, object value) {
            if(Properties == null) Properties = new Dictionary<string, IPropertyInfoItem>();
            var info = Properties.Get(propertyName);
            if(info == null) {
                if(propertyName.Contains('.'))
                    info = ComplexPropertyInfoItem.Create(component, propertyName);
                else
                    info = PropertyInfoItem.Create(ComponentType, propertyName, PropertyDescriptors[propertyName]);
                if(info == null) return false;
                Properties[propertyName] = info;
            }
            try {
                info.SetValue(component, value);
            }
            catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The default-value delegate is compiled on first call and reused afterwards.
        /// </summary>
        public object GetDefaultValue() {
            if(DefaultInfoItem == null) DefaultInfoItem = new DefaultInfoItem(ComponentType);
            return DefaultInfoItem.GetValue();
        }
    }
}
