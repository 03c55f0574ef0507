/*
 * Converts any data source object into an IList by passing it to a list extraction algorithm (a
 * ComplexListExtractionAlgorithm by default), then stores the original object on the result when
 * that result is a BindingListAdapter.
 */
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.Core.Internal {
	public static class DataBindingHelper {
		public static System.Collections.IList ExtractDataSource(object dataSource, bool allowLiveDataShaping = true) {
			return ExtractDataSource(dataSource, new ComplexListExtractionAlgorithm(allowLiveDataShaping));
		}
		public static System.Collections.IList ExtractDataSource(object dataSource, IListExtractionAlgorithm algorithm) {
			return ExtractDataSourceCore(dataSource, algorithm);
		}
		static System.Collections.IList ExtractDataSourceCore(object dataSource, IListExtractionAlgorithm algorithm) {
			// A null algorithm yields null instead of throwing; a null data source is left to the
			// algorithm.
			if(algorithm == null) return null;
			var result = algorithm.Extract(dataSource);
			if(result is BindingListAdapter)
				((BindingListAdapter)result).OriginalDataSource = dataSource;
			return result;
		}
	}
}
