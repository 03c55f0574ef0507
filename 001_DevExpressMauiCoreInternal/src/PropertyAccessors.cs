/*
 * Builds getters and setters for a named member of a type, whether the value comes from a
 * property, a field, the string indexer of DataRow or DataRowView, or a dotted path through
 * several members. PropertyAccessor.Create tries a single member first and falls back to splitting
 * the name on dots, building each segment's accessor against the previous segment's declared type.
 * Reads of properties and fields use compiled expression trees unless the isRunningiOS flag is
 * set, in which case plain reflection is used. Writes to properties and fields go through
 * reflection in every case, and mismatched values are converted with Convert.ChangeType.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq.Expressions;
    using System.Reflection;

    public abstract class PropertyAccessor {
        readonly Type objectType;
        readonly string propertyName;
        /// <summary>
        /// Read once when the class is initialized and then used to choose the accessor kind for
        /// every property and field.
        /// </summary>
        static bool isRunningiOS = ON.iOS;
        public abstract Type PropertyType { get; }
        public bool IsReadOnly { get; protected set; }
        public abstract object GetValue(object obj);
        public abstract T GetValueGeneric<T>(object obj);
        public abstract void SetValue(object obj, object value);
        protected PropertyAccessor(Type objectType, string propertyName) {
            this.objectType = objectType;
            this.propertyName = propertyName;
        }
        protected internal Type ObjectType { get { return objectType; } }
        /// <summary>
        /// A name such as "Order.Customer.Name" matches no single member, so it is resolved as a
        /// chain; the result is null when neither form resolves.
        /// </summary>
        public static PropertyAccessor Create(Type objectType, string propertyName, IPropertyTypeProvider typeProvider) {
            var accessor = CreateSimple(objectType, propertyName, typeProvider);
            if(accessor == null)
                accessor = CreateComplex(objectType, propertyName, typeProvider);
            return accessor;
        }
        /// <summary>
        /// DataRow and DataRowView are matched by exact type and read by column name; for other
        /// types, a property is preferred over a field with the same name.
        /// </summary>
        public static PropertyAccessor CreateSimple(Type objectType, string propertyName, IPropertyTypeProvider typeProvider) {
            if (objectType != null && (objectType == typeof(DataRow) || objectType == typeof(DataRowView))) {
                return new DataRowPropertyAccessor(objectType, propertyName, typeProvider);
            }
            var result = CreateFromProperty(objectType, propertyName, objectType.GetRuntimeProperty(propertyName), typeProvider);
            if(result != null) return result;
            return CreateFromField(objectType, propertyName, objectType.GetRuntimeField(propertyName));
        }
        static PropertyAccessor CreateFromProperty(Type objectType, string propertyName, PropertyInfo property, IPropertyTypeProvider typeProvider) {
            if(property == null) return null;
            PropertyAccessor res;
            if(isRunningiOS)
                res = new ReflectionPropertyAccessor(objectType, propertyName, property);
            else
                res = new LinqPropertyAccessor(objectType, propertyName, property, null);
            // A property counts as writable only when it has a setter and that setter is public,
            // so a private set makes the accessor read-only.
            res.IsReadOnly = !property.CanWrite;
            if (!res.IsReadOnly) {
                var m = property.SetMethod;
                if (!m.IsPublic)
                    res.IsReadOnly = true;
            }
            return res;
        }
        static PropertyAccessor CreateFromField(Type objectType, string propertyName, FieldInfo field) {
            if(field == null) return null;
            PropertyAccessor res;
            if(isRunningiOS)
                res = new FieldPropertyAccessor(objectType, propertyName, field);
            else
                res = new LinqPropertyAccessor(objectType, propertyName, null, field);
            res.IsReadOnly = field.IsInitOnly;
            return res;
        }
        /// <summary>
        /// The chain is kept only if every segment resolved, because a failed segment leaves
        /// PropertyType null.
        /// </summary>
        static PropertyAccessor CreateComplex(Type objectType, string propertyName, IPropertyTypeProvider typeProvider) {
            string[] nameParts = propertyName.Split('.');
            if(nameParts.Length <= 1)
                return null;
            var accessor = new ComplexPropertyAccessor(objectType, nameParts, typeProvider);
            return accessor.PropertyType != null ? accessor : null;
        }
        public string PropertyName { get { return propertyName; } }
    }
    /// <summary>
    /// Reads through a delegate compiled once per instance from an expression tree equal to
    /// (object)((ObjectType)d).Member, with no reflection on each call; each requested T for a
    /// typed read gets its own compiled delegate.
    /// </summary>
    public class LinqPropertyAccessor : PropertyAccessor {
        readonly PropertyInfo property;
        readonly FieldInfo field;
        readonly Func<object, object> getter;
        readonly Dictionary<Type, object> genericGetters = new Dictionary<Type, object>();
        Type propertyType;
        public LinqPropertyAccessor(Type objectType, string propertyName, PropertyInfo property, FieldInfo field)
            : base(objectType, propertyName) {
            this.property = property;
            this.field = field;
            ParameterExpression instance = Expression.Parameter(typeof(object), "d");
            ParameterExpression result = Expression.Variable(typeof(object), "final");
            Expression callGet = GenerateGetPropertyExpression(result, instance, PropertyName);
            var body = Expression.Block(new[] { result }, callGet, result);
            getter = Expression.Lambda<Func<object, object>>(body, new ParameterExpression[] { instance }).Compile();
            if(property != null) propertyType = property.PropertyType;
            else if(field != null) propertyType = field.FieldType;
        }
        public override Type PropertyType { get { return propertyType; } }
        Expression GenerateGetPropertyExpression(ParameterExpression result, Expression instance, string propertyName) {
            // The cast means the object passed to the delegate must be an instance of ObjectType.
            UnaryExpression castInstance = Expression.Convert(instance, ObjectType);
            Expression callGetProperty = GetPropertyOrFieldExpression(castInstance, propertyName);
            // Boxing to object lets one delegate shape serve every member type.
            UnaryExpression castResult = Expression.Convert(callGetProperty, typeof(object));
            return Expression.Assign(result, castResult);
        }
        Expression GenerateGetPropertyExpressionGeneric<T>(ParameterExpression result, Expression instance, string propertyName) {
            UnaryExpression castInstance = Expression.Convert(instance, ObjectType);
            Expression callGetProperty = GetPropertyOrFieldExpression(castInstance, propertyName);
            // No cast to object here: the member value is assigned straight to a variable of type
            // T, so when T is the member's type a value type is returned without boxing.
            return Expression.Assign(result, callGetProperty);
        }

        Expression GetPropertyOrFieldExpression(Expression expression, string name)
        {
             // A public instance property, including an inherited one, is looked up first; when
             // none exists, Expression.PropertyOrField resolves the name, which also covers
             // fields.
             PropertyInfo propertyInfo = expression.Type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
             if(propertyInfo == null)
                return Expression.PropertyOrField(expression, name);
             return Expression.Property(expression, propertyInfo);
        }
        public override object GetValue(object obj) {
            return getter(obj);
        }
        public override T GetValueGeneric<T>(object obj) {
            Func<object, T> getter = GetGenericGetter<T>();
            return getter(obj);
        }
        /// <summary>
        /// Compiled getters are cached by T, so each distinct T is compiled only on its first use.
        /// </summary>
        Func<object, T> GetGenericGetter<T>()
        {
            Type type = typeof(T);
            object getter;
            if (!genericGetters.TryGetValue(type, out getter))
            {
                getter = CreateGenericGetter<T>();
                genericGetters[type] = getter;
            }
            return (Func<object, T>)getter;
        }

        Func<object, T> CreateGenericGetter<T>()
        {
            ParameterExpression instance = Expression.Parameter(typeof(object), "d");
            ParameterExpression result = Expression.Variable(typeof(T), "final");
            Expression callGet = GenerateGetPropertyExpressionGeneric<T>(result, instance, PropertyName);
            var body = Expression.Block(new[] { result }, callGet, result);
            return Expression.Lambda<Func<object, T>>(body, new ParameterExpression[] { instance }).Compile();
        }
        /// <summary>
        /// Writes use no compiled code; they call the reflection helpers, so conversion follows the
        /// same rules as in the other accessors.
        /// </summary>
        public override void SetValue(object obj, object value) {
            if(property != null)
                ReflectionPropertyAccessor.SetPropertyValue(obj, value, property);
            else if(field != null)
                FieldPropertyAccessor.SetFieldValue(obj, value, field);
        }
    }
    public class ReflectionPropertyAccessor : PropertyAccessor {
        readonly PropertyInfo property;
        public ReflectionPropertyAccessor(Type objectType, string propertyName, PropertyInfo property)
            : base(objectType, propertyName) {
            this.property = property;
        }
        public override Type PropertyType {
            get {
                return property.PropertyType;
            }
        }
        public override object GetValue(object obj) {
            return property.GetValue(obj);
        }
        public override T GetValueGeneric<T>(object obj) {
            return (T)property.GetValue(obj);
        }
		public override void SetValue(object obj, object value) {
			SetPropertyValue(obj, value, property);
		}
		internal static void SetPropertyValue(object obj, object value, PropertyInfo property) {
			// A null or already-assignable value is stored as it is; anything else is converted
			// first, so an int 5 written to a double property becomes 5.0 and the string "5"
			// written to an int property becomes 5.
			if(value == null || property.PropertyType.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo())) {
				property.SetValue(obj, value);
				return;
			}
			value = Convert.ChangeType(value, property.PropertyType);
			property.SetValue(obj, value);
		}
    }
    public class FieldPropertyAccessor : PropertyAccessor {
        readonly FieldInfo fieldInfo;
        public FieldPropertyAccessor(Type objectType, string propertyName, FieldInfo fieldInfo)
            : base(objectType, fieldInfo.Name) {
            this.fieldInfo = fieldInfo;
        }
        public override Type PropertyType {
            get {
                return fieldInfo.FieldType;
            }
        }
        public override object GetValue(object obj) {
            return fieldInfo.GetValue(obj);
        }
        public override T GetValueGeneric<T>(object obj) {
            return (T)GetValue(obj);
        }
        public override void SetValue(object obj, object value) {
            SetFieldValue(obj, value, fieldInfo);
        }
        internal static void SetFieldValue(object obj, object value, FieldInfo field) {
            // Same rule as for properties: null or assignable values are stored directly, and
            // other values pass through Convert.ChangeType.
            if(value == null || field.FieldType.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo())) {
                field.SetValue(obj, value);
                return;
            }
            value = Convert.ChangeType(value, field.FieldType);
            field.SetValue(obj, value);
        }
    }
    /// <summary>
    /// Follows a path of members with one accessor per segment, looking up each segment on the
    /// declared type of the previous one and not on the runtime type of the value. For
    /// "Customer.Address.City" it reads Customer, then Address on Customer's type, then City;
    /// PropertyType and IsReadOnly come from the City accessor.
    /// </summary>
    public class ComplexPropertyAccessor : PropertyAccessor {
        string[] propertyNames;
        PropertyAccessor[] accessors;
        Type propertyType;
        IPropertyTypeProvider propertyTypeProvider;

        public ComplexPropertyAccessor(Type objectType, string[] properties, IPropertyTypeProvider typeProvider)
            : base(objectType, string.Join(".", properties)) {
            this.propertyNames = properties;
            this.propertyTypeProvider = typeProvider;
            this.accessors = CreateAccessors();
            // An empty array means some segment failed, which leaves PropertyType null so that
            // CreateComplex rejects this accessor.
            if(accessors.Length != 0) {
                var accessor = accessors[accessors.Length - 1];
                this.propertyType = accessor.PropertyType;
                IsReadOnly = accessor.IsReadOnly;
            }
        }
        public override Type PropertyType {
            get { return propertyType; }
        }
        PropertyAccessor[] CreateAccessors() {
            List<PropertyAccessor> accessors = new List<PropertyAccessor>();
            Type objectType = ObjectType;
            for(int i = 0; i < propertyNames.Length; i++) {
                var accessor = PropertyAccessor.CreateSimple(objectType, propertyNames[i], propertyTypeProvider);
                // A segment that does not resolve leaves no chain, so the whole name resolves to nothing.
                if(accessor == null) {
                    return new PropertyAccessor[0];
                }
                objectType = accessor.PropertyType;
                accessors.Add(accessor);
            }
            return accessors.ToArray();
        }
        public override object GetValue(object obj) {
            // Any null along the path ends the read with null instead of throwing.
            if(obj == null) return null;
            int count = accessors.Length;
            for(int i = 0; i < count; i++) {
                obj = accessors[i].GetValue(obj);
                if(obj == null) return null;
            }
            return obj;
        }
        public override T GetValueGeneric<T>(object obj) {
            return (T)GetValue(obj);
        }
        /// <summary>
        /// Every segment except the last is read to reach the owning object, and the last accessor
        /// writes into it; a null intermediate ends the write without effect.
        /// </summary>
        public override void SetValue(object obj, object value) {
            if(obj == null) return;
            int count = accessors.Length;
            for(int i = 0; i < count; i++) {
                if(i == count - 1) {
                    accessors[i].SetValue(obj, value);
                    return;
                }
                obj = accessors[i].GetValue(obj);
                if(obj == null) return;
            }
        }
    }
    /// <summary>
    /// Reads and writes a DataRow or DataRowView column by invoking the type's one-parameter string
    /// indexer through reflection. PropertyType is string unless the type provider reports a type
    /// for the column.
    /// </summary>
    public class DataRowPropertyAccessor : PropertyAccessor {
        MethodInfo getter;
        MethodInfo setter;
        object[] getterParameter;
        object[] setterParameter;
        Type propertyType = null;
        public DataRowPropertyAccessor(Type objectType, string propertyName, IPropertyTypeProvider typeProvider)
            : base(objectType, propertyName) {
            propertyType = typeof(string);
            if (typeProvider != null)
            {
                Type type = typeProvider.GetPropertyType(propertyName);
                if (type != null)
                    propertyType = type;
            }
            // The indexer is matched by the name Item, a single parameter and a string parameter
            // type, so an int indexer is skipped; with no match, reads return null and writes do
            // nothing.
            foreach (PropertyInfo property in objectType.GetRuntimeProperties()) {
                if(property.Name == "Item") {
                    var pars = property.GetIndexParameters();
                    if(pars.Length == 1) {
                        if(pars[0].ParameterType == typeof(string)) {
                            getter = property.GetMethod;
                            // The argument arrays are built once with the column name, and the
                            // setter array's second slot is refilled with each value written.
                            getterParameter = new object[] { propertyName };
                            setter = property.SetMethod;
                            setterParameter = new object[] { propertyName, null };
                        }
                    }
                }
            }
        }
        public override Type PropertyType {
            get {
                return propertyType;
            }
        }
        public override object GetValue(object obj) {
            if(getter != null) {
                return getter.Invoke(obj, getterParameter);
            }
            return null;
        }
        public override T GetValueGeneric<T>(object obj) {
            return (T)GetValue(obj);
        }
        public override void SetValue(object obj, object value) {
            if(setter != null) {
                setterParameter[1] = value;
                setter.Invoke(obj, setterParameter);
            }
        }
    }
}
