/*
 * Base for the grid's resolved appearance objects, choosing light or dark theme resources and a
 * matching resource cache. Both caches are static, so all instances of every subclass share one
 * cache per theme, chosen by IsLight at the time of the call.
 */
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;
using System.Collections.Generic;

namespace DevExpress.Maui.DataGrid.Internal {
	public abstract class DataGridViewActualAppearanceBase : ActualAppearanceBase {
		static readonly Dictionary<string, object> lightResourceCache = new Dictionary<string, object>();
		static readonly Dictionary<string, object> darkResourceCache = new Dictionary<string, object>();
		protected DataGridViewActualAppearanceBase(IAppearanceOwner owner) : base(owner) {
		}
		/// <summary>
		/// Makes the base IsLight visible within this assembly.
		/// </summary>
		internal new bool IsLight { get { return base.IsLight; } }
		protected override ResourceDictionary GetThemeResources(bool isLight) => isLight ? ThemeResourceProvider.LightTheme : ThemeResourceProvider.DarkTheme;
		protected override Dictionary<string, object> GetResourceCache() => IsLight ? lightResourceCache : darkResourceCache;
	}
}
