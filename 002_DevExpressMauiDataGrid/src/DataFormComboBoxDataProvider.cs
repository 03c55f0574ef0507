/*
 * Maps property names to item lists so that a data form's combo-box editors can look up their
 * choices.
 */
using System.Collections;
using System.Collections.Generic;
using DevExpress.Maui.DataForm;

namespace DevExpress.Maui.DataGrid {
	public class DataFormComboBoxDataProvider : IPickerSourceProvider {
		Dictionary<string, IEnumerable> itemsSources = new Dictionary<string, IEnumerable>();
		public void SetSource(string propertyName, IEnumerable itemsSource) {
			itemsSources[propertyName] = itemsSource;
		}
		public IEnumerable GetSource(string propertyName) {
			// The dictionary indexer throws KeyNotFoundException for a name never passed to
			// SetSource. Calling SetSource again with a name replaces the earlier list.
			return itemsSources[propertyName];
		}
	}
}
