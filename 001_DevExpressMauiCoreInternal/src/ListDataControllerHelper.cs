/*
 * Works out a list type's row type, first from its indexer's return type and otherwise from the
 * single IList<T> or IEnumerable<T> type argument that TypeHelper finds; a type of object counts
 * as unknown and gives null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Utils;

namespace DevExpress.Maui.Core.Internal
{
	class ListDataControllerHelper {
		public static Type GetRowType(Type listType, out bool isGenericIListRowType){
			isGenericIListRowType = false;
			Type rowType = GetIndexerPropertyType(listType);
			if(rowType == null){
				rowType = GetGenericIListType(listType);
				// The flag is set whenever the indexer gave no usable type, even if the generic
				// lookup then also returns null.
				isGenericIListRowType = true;
			}
			return rowType;
		}
        static Type GetIndexerPropertyType(Type listType) {
            PropertyInfo indexerProperty = TypeHelper.GetIndexerProperty(listType);
            // An indexer typed as object says nothing about the rows, so it is treated like having
            // no indexer.
            return indexerProperty?.PropertyType != typeof(object) ? indexerProperty?.PropertyType : null;
        }
        static Type GetGenericIListType(Type listType) {
			Type rowType = GetGenericIListTypeArgument(listType);
			if(rowType == typeof(object))
				rowType = null;
			return rowType;
		}
		static Type GetGenericIListTypeArgument(Type elementType) {
			return TypeHelper.GetSingleGenericArgumentType(elementType, typeof(IList<>)) ??
				TypeHelper.GetSingleGenericArgumentType(elementType, typeof(IEnumerable<>));
		}
	}
}
