/*
 * Creates objects and reads and writes fields and properties by name, using delegates built from
 * expression trees. Each delegate is compiled once and reused. The public static `ReflectionUtils`
 * keeps a per-thread cache of `TypeInfoItem`s, one per type, and those hand each request to the
 * item classes in this file. `ConstructorInfoItem` compiles constructor calls, `DefaultInfoItem`
 * the default value of a type, and `FieldInfoItem` field reads. `PropertyInfoItem` compiles or
 * wraps property access and converts values before assigning them, and `ComplexPropertyInfoItem`
 * chains `PropertyInfoItem`s to follow a dotted path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Text;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Helpers;
namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// Holds one compiled delegate per argument count; each is built on the first call with that
    /// count and reused afterwards.
    /// </summary>
    class ConstructorInfoItem {
        public ConstructorInfoItem(Type componentType) {
            this.ComponentType = componentType;
        }
        public Type ComponentType { get; private set; }
        /// <summary>
        /// These three delegates take zero, one and two arguments.
        /// </summary>
        Func<object> Getter { get; set; }
        Func<object, object> Getter1 { get; set; }
        Func<object, object, object> Getter2 { get; set; }
        public object CreateInstance() {
            // Compiles the parameterless `new` expression once, then reuses it for every later
            // instance.
            if(Getter == null) Getter = CompileGetter();
            return Getter.Invoke();
        }
        public object CreateInstance(object arg) {
            // The constructor is chosen from the first argument's runtime type and then cached, so
            // later calls with an argument its parameter type does not accept fail the cast.
            if(Getter1 == null) Getter1 = CompileGetter1(arg);
            return Getter1.Invoke(arg);
        }
        public object CreateInstance(object arg1, object arg2) {
            if(Getter2 == null) Getter2 = CompileGetter2(arg1, arg2);
            return Getter2.Invoke(arg1, arg2);
        }
        Func<object> CompileGetter() {
            var lambda = Expression.Lambda<Func<object>>(Expression.New(ComponentType));
            return lambda.Compile();
        }
        /// <summary>
        /// The argument must be non-null because the constructor is matched against its runtime
        /// type.
        /// </summary>
        Func<object, object> CompileGetter1(object arg) {
            var constructors = ComponentType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo constructor = null;
            foreach(var item in constructors) {
                var parameters = item.GetParameters();
                // Takes the first one-parameter constructor, public or not, whose parameter
                // accepts the argument; for example, a string argument matches a constructor
                // taking `object`.
                if(parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(arg.GetType())) {
                    constructor = item;
                    break;
                }
            }
            if(constructor == null) throw new ArgumentException("Invalid constructor arguments.");
            var parameter = Expression.Parameter(typeof(object), "p");
            // The body casts the boxed argument to the constructor's parameter type, so each call
            // pays only a cast, not a reflection lookup.
            var lambda = Expression.Lambda<Func<object, object>>(Expression.New(constructor, Expression.Convert(parameter, constructor.GetParameters()[0].ParameterType)), parameter);
            return lambda.Compile();
        }
        /// <summary>
        /// Same matching as the one-argument case, but both parameter types must accept their
        /// argument's runtime type, position by position.
        /// </summary>
        Func<object, object, object> CompileGetter2(object arg1, object arg2) {
            var constructors = ComponentType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo constructor = null;
            ParameterInfo[] parameters = null;
            foreach(var item in constructors) {
                parameters = item.GetParameters();
                // `parameters` keeps the matching constructor's list after the `break`, and the
                // lambda below relies on it.
                if(parameters.Length == 2 && parameters[0].ParameterType.IsAssignableFrom(arg1.GetType()) && parameters[1].ParameterType.IsAssignableFrom(arg2.GetType())) {
                    constructor = item;
                    break;
                }
            }
            if(constructor == null) throw new ArgumentException("Invalid constructor arguments.");
            var parameter1 = Expression.Parameter(typeof(object), "arg1");
            var parameter2 = Expression.Parameter(typeof(object), "arg2");
            var lambda = Expression.Lambda<Func<object, object, object>>(Expression.New(constructor, Expression.Convert(parameter1, parameters[0].ParameterType), Expression.Convert(parameter2, parameters[1].ParameterType)), parameter1, parameter2);
            return lambda.Compile();
        }
    }
    /// <summary>
    /// Returns the default value of the type as an object, through a compiled delegate built on
    /// first use.
    /// </summary>
    class DefaultInfoItem {
        Func<object> getter;
        public DefaultInfoItem(Type componentType) {
            this.ComponentType = componentType;
        }
        Type ComponentType { get; set; }
        Func<object> Getter { get { return getter ?? (getter = CompileGetter()); } }
        public object GetValue() {
            return Getter.Invoke();
        }
        Func<object> CompileGetter() {
            // For a value type such as `int` this yields a boxed 0; for a reference type it yields
            // null.
            var lambda = Expression.Lambda<Func<object>>(Expression.Convert(Expression.Default(ComponentType), typeof(object)));
            return lambda.Compile();
        }
    }
    class FieldInfoItem {
        public static FieldInfoItem Create(Type objectType, string fieldName) {
            // Only confirms that an instance field with this name exists on the type; the accessor
            // is compiled later, on the first read.
            var fi = objectType.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if(fi == null) return null;
            return new FieldInfoItem(objectType, fieldName);
        }
        FieldInfoItem(Type objectType, string fieldName) {
            this.ComponentType = objectType;
            this.FieldName = fieldName;
        }
        public string FieldName { get; private set; }
        Type ComponentType { get; set; }
        Func<object, object> getter;
        Func<object, object> Getter { get { return getter ?? (getter = CompileGetter()); } }
        public object GetValue(object component) {
            return Getter.Invoke(component);
        }
        /// <summary>
        /// Casts the object to the recorded type and reads the named field, boxing the result to
        /// `object`.
        /// </summary>
        Func<object, object> CompileGetter() {
            var parameter = Expression.Parameter(typeof(object), "p");
            var memberAccess = Expression.Field(Expression.Convert(parameter, ComponentType), FieldName);
            var lambda = Expression.Lambda<Func<object, object>>(Expression.Convert(memberAccess, typeof(object)), parameter);
            return lambda.Compile();
        }
    }
    /// <summary>
    /// Wraps one property either as compiled expression-tree accessors or, for custom descriptors,
    /// as calls through the descriptor. Every write converts the value first.
    /// </summary>
    class PropertyInfoItem : IPropertyInfoItem {
        /// <summary>
        /// With a descriptor, its type and converter are used; without one, reflection must find
        /// the property, otherwise null is returned.
        /// </summary>
        public static PropertyInfoItem Create(Type objectType, string propertyName, PropertyDescriptor propertyDescriptor) {
            Type propertyType;
            if(propertyDescriptor == null) {
                var propertyInfo = objectType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if(propertyInfo == null) return null;
                propertyType = propertyInfo.PropertyType;
            } else
                propertyType = propertyDescriptor.PropertyType;
            return new PropertyInfoItem(objectType, propertyName, propertyType, propertyDescriptor != null ? propertyDescriptor.Converter : null);
        }
        public static PropertyInfoItem Create(PropertyDescriptor customPropertyDescriptor) {
            return new PropertyInfoItem(customPropertyDescriptor);
        }
        PropertyInfoItem(Type objectType, string propertyName, Type propertyType, TypeConverter typeConverter) {
            this.ComponentType = objectType;
            this.PropertyName = propertyName;
            this.PropertyType = propertyType;
            this.Converter = typeConverter;
        }
        /// <summary>
        /// For components that describe their own properties, the descriptor performs both the get
        /// and the set, so no expression is compiled.
        /// </summary>
        PropertyInfoItem(PropertyDescriptor customPropertyDescriptor) {
            this.CustomPropertyDescriptor = customPropertyDescriptor;
            this.Converter = customPropertyDescriptor.Converter;
            this.getter = component => CustomPropertyDescriptor.GetValue(component);
            // Values written through this path are converted here as well as in `SetValue`; the
            // second pass returns a value unchanged once its type already fits.
            this.setter = (component, value) => CustomPropertyDescriptor.SetValue(component, ConvertValue(value, true));
            this.PropertyType = customPropertyDescriptor.PropertyType;
        }
        public string PropertyName { get; private set; }
        public Type PropertyType { get; private set; }
        Type ComponentType { get; set; }
        TypeConverter Converter { get; set; }
        Func<object, object> getter;
        Action<object, object> setter;
        Func<object, object> Getter { get { return getter ?? (getter = CompileGetter()); } }
        Action<object, object> Setter { get { return setter ?? (setter = CompileSetter()); } }
        PropertyDescriptor CustomPropertyDescriptor { get; set; }
        public object GetValue(object component) {
            return Getter.Invoke(component);
        }
        public void SetValue(object component, object value) {
            object val = value;
            // Null is replaced by the type's default when `CanAcceptNull` rejects the property
            // type.
            if(val == null && !NullableHelpers.CanAcceptNull(PropertyType))
                val = ReflectionUtils.GetDefaultValue(PropertyType);
            Setter.Invoke(component, ConvertValue(val, true));
        }

        /// <summary>
        /// Order of attempts: return the value unchanged when it already fits, then try the
        /// descriptor's converter, then `Convert.ChangeType`. For example, "5" written to an `int?`
        /// property with no converter becomes `int` 5 via `ChangeType`.
        /// </summary>
        object ConvertValue(object val, bool useCurrentCulture) {
            Type dataType = GetDataType();
            bool isNull = val == null;
            Type valType = isNull ? null : val.GetType();
            // Null values, unknown types and values already assignable to the target type pass
            // through unchanged.
            if(isNull || dataType == null || dataType.IsAssignableFrom(valType))
                return val;
            // A value of an enum's underlying type, such as an `int` for an `int`-based enum, is
            // returned as is.
            if(dataType.IsEnum && Enum.GetUnderlyingType(dataType) == valType)
                return val;
            if(Converter != null && Converter.CanConvertFrom(valType)) {
                try {
                    if(useCurrentCulture)
                        return Converter.ConvertFrom(val);
                    else
                        return Converter.ConvertFrom(null, CultureInfo.InvariantCulture, val);
                } catch {
                    if(val is string && string.IsNullOrEmpty((string)val) && !NullableHelpers.CanAcceptNull(PropertyType))
                        return null;
                }
            }
            if(useCurrentCulture)
                return Convert.ChangeType(val, dataType, CultureInfo.CurrentCulture);
            return Convert.ChangeType(val, dataType, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Strips `Nullable&lt;T&gt;`, so conversions aim at `T`; for example, `int?` becomes
        /// `int`.
        /// </summary>
        Type GetDataType() {
            var dataType = PropertyType;
            if(dataType != null) {
                var underlyingType = Nullable.GetUnderlyingType(dataType);
                if(underlyingType != null)
                    dataType = underlyingType;
            }
            return dataType;
        }
        Func<object, object> CompileGetter() {
            var parameter = Expression.Parameter(typeof(object), "p");
#pragma warning disable DX0004
            var memberAccess = GetPropertyExpression(Expression.Convert(parameter, ComponentType), PropertyName);
#pragma warning restore DX0004
            var lambda = Expression.Lambda<Func<object, object>>(Expression.Convert(memberAccess, typeof(object)), parameter);
            return lambda.Compile();
        }
        Action<object, object> CompileSetter() {
            var instanceParameter = Expression.Parameter(typeof(object), "instance");
#pragma warning disable DX0004
            var member = GetPropertyExpression(Expression.Convert(instanceParameter, ComponentType), PropertyName);
#pragma warning restore DX0004
            var valueParameter = Expression.Parameter(typeof(object), "value");
            // The assigned value is cast to the property's own type, so the value must already
            // match after `ConvertValue` runs.
            var body = Expression.Assign(member, Expression.Convert(valueParameter, member.Type));
            var lambda = Expression.Lambda<Action<object, object>>(body, instanceParameter, valueParameter);
            return lambda.Compile();
        }
        /// <summary>
        /// Looks first for a public instance property, including inherited static members. If none
        /// is found, it falls back to `Expression.Property`'s own lookup by name.
        /// </summary>
        MemberExpression GetPropertyExpression(Expression expression, String propertyName) {
            var actualProperty = expression.Type.GetProperty(propertyName, BindingFlags.Public |
#pragma warning disable DX0017
                 BindingFlags.Instance | BindingFlags.FlattenHierarchy);
#pragma warning restore DX0017
            if(actualProperty == null)
                return Expression.Property(expression, propertyName);
            return Expression.Property(expression, actualProperty);
        }
    }
    /// <summary>
    /// Reads and writes a dotted property path such as "A.B" by running a chain of single-property
    /// accessors.
    /// </summary>
    class ComplexPropertyInfoItem : IPropertyInfoItem {
        public static ComplexPropertyInfoItem Create(object instance, string propertyName) {
            var propertyChain = InitPropertyChain(instance, propertyName);
            if(propertyChain == null) return null;
            return new ComplexPropertyInfoItem(propertyName, propertyChain);
        }
        /// <summary>
        /// Builds the chain from a live instance: each segment is resolved on the current object's
        /// runtime descriptors, and that segment's value then becomes the object for the next
        /// segment.
        /// </summary>
        static List<PropertyInfoItem> InitPropertyChain(object instance, string propertyName) {
            var propertyNames = propertyName.Split('.');
            var result = new List<PropertyInfoItem>(propertyNames.Length);
            var component = instance;
            for(var i = 0; i < propertyNames.Length; i++) {
                // The whole path fails, returning null, as soon as one segment name is not found.
                var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyNames[i]];
                if(propertyDescriptor == null) {
                    result.Clear();
                    return null;
                }
                // Components that implement `ICustomTypeDescriptor` get descriptor-backed
                // accessors; all others get compiled accessors bound to the runtime type.
                PropertyInfoItem info = component is ICustomTypeDescriptor ? PropertyInfoItem.Create(propertyDescriptor) : PropertyInfoItem.Create(component.GetType(), propertyNames[i], propertyDescriptor);
                if(info == null) return null;
                result.Add(info);
                // The chain records the types seen on this first instance, and later objects reuse
                // these same accessors.
                component = info.GetValue(component);
            }
            return result;
        }
        ComplexPropertyInfoItem(string propertyName, List<PropertyInfoItem> propertyChain) {
            this.PropertyName = propertyName;
            this.propertyChain = propertyChain;
            InitGetterAndSetter();
        }
        public string PropertyName { get; private set; }
        public Type PropertyType {
            get {
                return propertyChain == null || propertyChain.Count == 0 ? null : propertyChain.Last().PropertyType;
            }
        }
        List<PropertyInfoItem> propertyChain;
        Func<object, object> Getter { get; set; }
        Action<object, object> Setter { get; set; }
        public object GetValue(object component) {
            return Getter.Invoke(component);
        }
        public void SetValue(object component, object value) {
            Setter.Invoke(component, value);
        }
        /// <summary>
        /// An empty chain reads as null and ignores writes.
        /// </summary>
        void InitGetterAndSetter() {
            Getter = component => {
                if(propertyChain.Count == 0) return null;
                var value = component;
                for(var i = 0; i < propertyChain.Count; i++)
                    value = propertyChain[i].GetValue(value);
                return value;
            };
            Setter = (component, value) => {
                if(propertyChain.Count == 0) return;
                var propertyOwnerObject = component;
                // Walks every segment except the last to reach the owner object, then assigns on
                // that owner through the last accessor, which also converts the value.
                for(var i = 0; i < propertyChain.Count - 1; i++)
                    propertyOwnerObject = propertyChain[i].GetValue(propertyOwnerObject);
                propertyChain.Last().SetValue(propertyOwnerObject, value);
            };
        }
    }
    /// <summary>
    /// Static entry points that find or create a `TypeInfoItem` for a type and delegate to it. The
    /// `Get` and `Set` methods throw on a null instance, while the `Try` methods return false.
    /// </summary>
    public static class ReflectionUtils {
        /// <summary>
        /// `[ThreadStatic]` gives each thread its own cache, created lazily, so cached items and
        /// their compiled delegates are not shared between threads.
        /// </summary>
        [ThreadStatic]
        static Dictionary<Type, TypeInfoItem> typeCache;
        static Dictionary<Type, TypeInfoItem> TypeCache {
            get { return typeCache ?? (typeCache = new Dictionary<Type, TypeInfoItem>()); }
        }
        public static object CreateInstance(Type type) {
            var info = GetTypeInfo(type);
            return info.CreateInstance();
        }
        public static object CreateInstance(Type type, object arg) {
            var info = GetTypeInfo(type);
            return info.CreateInstance(arg);
        }
        public static object CreateInstance(Type type, object arg1, object arg2) {
            var info = GetTypeInfo(type);
            return info.CreateInstance(arg1, arg2);
        }
        /// <summary>
        /// The field is looked up on the instance's runtime type, not on a declared type.
        /// </summary>
        public static object GetFieldValue(object instance, string fieldName) {
            if(instance == null) throw new ArgumentNullException();
            var info = GetTypeInfo(instance.GetType());
            return info.GetFieldValue(instance, fieldName);
        }
        /// <summary>
        /// A null instance yields false with a null value instead of an exception.
        /// </summary>
        public static bool TryGetFieldValue(object instance, string fieldName, out object fieldValue) {
            if(instance == null) {
                fieldValue = null;
                return false;
            }
            var info = GetTypeInfo(instance.GetType());
            return info.TryGetFieldValue(instance, fieldName, out fieldValue);
        }
        public static object GetPropertyValue(object instance, string propertyName) {
            if(instance == null) throw new ArgumentNullException();
            var info = GetTypeInfo(instance.GetType());
            return info.GetPropertyValue(instance, propertyName);
        }
        public static bool TryGetPropertyValue(object instance, string propertyName, out object propertyValue) {
            if(instance == null) {
                propertyValue = null;
                return false;
            }
            var info = GetTypeInfo(instance.GetType());
            return info.TryGetPropertyValue(instance, propertyName, out propertyValue);
        }
        public static void SetPropertyValue(object instance, string propertyName, object value) {
            if(instance == null) throw new ArgumentNullException();
            var info = GetTypeInfo(instance.GetType());
            info.SetPropertyValue(instance, propertyName, value);
        }
        public static bool TrySetPropertyValue(object instance, string propertyName, object value) {
            if(instance == null) return false;
            var info = GetTypeInfo(instance.GetType());
            return info.TrySetPropertyValue(instance, propertyName, value);
        }
        /// <summary>
        /// For example, `typeof(int)` gives a boxed 0 and any reference type gives null.
        /// </summary>
        public static object GetDefaultValue(Type type) {
            var info = GetTypeInfo(type);
            return info.GetDefaultValue();
        }
        /// <summary>
        /// The factory runs only when this thread's cache needs a new `TypeInfoItem` for the type.
        /// </summary>
        static TypeInfoItem GetTypeInfo(Type type) {
            return TypeCache.GetOrAdd(type, () => new TypeInfoItem(type));
        }
    }
}
