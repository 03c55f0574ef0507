/*
 * Turns data sources into bindable ILists. ComplexListExtractionAlgorithm.Extract tries, in order,
 * an IListSource, a sequence of dictionaries, a change-notifying IList that is not an
 * IBindingList, and any other IEnumerable. ValidateList may then wrap the result in a
 * BindingListAdapter. Enumerables that are not lists are copied into an
 * EnumerableObservableWrapper, a List<T> snapshot that is rebuilt whenever the inner collection
 * reports a change through CollectionChangedEventManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.Maui.Core.Internal {
	internal class EnumerableObservableWrapper<T> : List<T>, INotifyCollectionChanged, IWeakEventListener {
		readonly IEnumerable enumerable;
		public EnumerableObservableWrapper(IEnumerable enumerable) {
			this.enumerable = enumerable;
			if(enumerable is INotifyCollectionChanged)
				CollectionChangedEventManager.AddListener((INotifyCollectionChanged)enumerable, this);
			Repopulate();
		}
		void Repopulate() {
			Clear();
			foreach(T item in enumerable)
				Add(item);
		}
		void OnInnerCollectionChanged(NotifyCollectionChangedEventArgs e) {
			// Rebuilding before raising the event lets handlers see the new contents; the inner
			// event args are forwarded unchanged, so their indices refer to the inner collection.
			Repopulate();
			if(CollectionChanged != null)
				CollectionChanged(this, e);
		}
		#region INotifyCollectionChanged Members
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			if(managerType == typeof(CollectionChangedEventManager)) {
				OnInnerCollectionChanged((NotifyCollectionChangedEventArgs)e);
				return true;
			}
			return false;
		}
		#endregion
	}
	public abstract class ListExtractionAlgorithmBase : IListExtractionAlgorithm {
		public abstract IList Extract(object dataSource);
		protected static IList CreateEnumerableWrapper(IEnumerable enumerable) {
			// If TypeHelper finds no single IEnumerable<T> argument, the wrapper is built over
			// object; for example, an IEnumerable<string> gets an
			// EnumerableObservableWrapper<string>.
			var elementType = TypeHelper.GetSingleGenericArgumentType(enumerable.GetType(), typeof(IEnumerable<>));
			if(elementType != null) {
				var wrapperType = typeof(EnumerableObservableWrapper<>).MakeGenericType(elementType);
				return (IList)Activator.CreateInstance(wrapperType, enumerable);
			}
			else {
#pragma warning disable DX3018 // Check Argument
				return new EnumerableObservableWrapper<object>(enumerable);
#pragma warning restore DX3018 // Check Argument
			}
		}
		protected static bool IsCollectionOfDictionaries(IEnumerable enumerable) {
			var elementType = TypeHelper.GetSingleGenericArgumentType(enumerable.GetType(), typeof(IEnumerable<>));
			// IsAssignableFrom returns false for a null element type, so untyped enumerables are
			// never treated as dictionaries.
			return typeof(IDictionary).IsAssignableFrom(elementType);
		}
	}
	public class ComplexListExtractionAlgorithm : ListExtractionAlgorithmBase {
		readonly bool allowLiveDataShaping;
        /// <summary>
        /// With live data shaping off, the enum's default value is used.
        /// </summary>
        DevExpress.Data.Helpers.ItemPropertyNotificationMode ItemPropertyNotificationMode { get { return allowLiveDataShaping ? DevExpress.Data.Helpers.ItemPropertyNotificationMode.PropertyChanged : default(DevExpress.Data.Helpers.ItemPropertyNotificationMode); } } 
		public ComplexListExtractionAlgorithm(bool allowLiveDataShaping = true) {
			this.allowLiveDataShaping = allowLiveDataShaping;
		}
		public override IList Extract(object dataSource) {
			if(dataSource == null) return null;
			var listSource = dataSource as IListSource;
			if(listSource != null) return GetListFromListSource(listSource);
			var originalList = dataSource as IList;
			var enumerableDataSource = dataSource as IEnumerable;
			if(enumerableDataSource != null && IsCollectionOfDictionaries(enumerableDataSource)) {
				return GetListFromDictionary(originalList, enumerableDataSource);
			}
			var notifyCollection = originalList as INotifyCollectionChanged;
			var bindingList = originalList as IBindingList;
			// An IList that raises CollectionChanged but is not an IBindingList is wrapped in a
			// BindingListAdapter; an existing IBindingList is kept as it is.
			if(originalList != null && notifyCollection != null && bindingList == null)
				originalList = CreateBindingList(originalList);
			if(originalList == null) {
				var enumerable = dataSource as IEnumerable;
				if(enumerable != null) {
					originalList = GetListFromIEnumerable(enumerable);
				}
			}
			return ValidateList(originalList);
		}
		static object CreateSimpleBridgeList<T>(object source) {
			return new SimpleBridgeList<object, T>((IList<T>)source);
		}
		IList ValidateList(IList list) {
			// Only item 0 is inspected: a non-empty list whose first item implements
			// INotifyPropertyChanged gets wrapped, while empty lists are returned unchanged.
			if(allowLiveDataShaping && list != null && !(list is IBindingList) && list.Count > 0 && list[0] is INotifyPropertyChanged) {
				return CreateBindingList(list);
			}
			return list;
		}
		BindingListAdapter CreateBindingList(IList list) {
			return BindingListAdapter.CreateFromList(list, ItemPropertyNotificationMode);
		}
		protected virtual IList GetListFromListSource(IListSource listSource) {
			return listSource.GetList();
		}
		protected virtual IList GetListFromDictionary(IList list, IEnumerable enumerableDataSource) {
			// An IList is used directly; a plain enumerable of dictionaries is first copied into
			// an observable wrapper.
			var wrapperList = list ?? CreateEnumerableWrapper(enumerableDataSource);
			return new DictionaryListAdapter(wrapperList, ItemPropertyNotificationMode);
		}
		protected virtual IList GetListFromIEnumerable(IEnumerable enumerable) {
			return WrapIEnumerable(enumerable);
		}
		BindingListAdapter WrapIEnumerable(IEnumerable enumerable) {
			return CreateBindingList(CreateEnumerableWrapper(enumerable));
		}
	}
}
