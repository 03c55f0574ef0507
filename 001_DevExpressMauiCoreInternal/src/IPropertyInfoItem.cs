/*
 * Property accessor contract shared by single-property and dotted-path accessors.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using DevExpress.Data.Helpers;
namespace DevExpress.Maui.Core.Internal {
    interface IPropertyInfoItem {
        Type PropertyType { get; }
        object GetValue(object component);
        void SetValue(object component, object value);
    }
}
