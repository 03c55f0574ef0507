/*
 * Supplies strings to enum-keyed localizer markup extensions: each enum value has a default text,
 * and a global string loader, when set, may replace it. The resource-backed loader builds its
 * ResourceManager on first use from the running application's namespace and assembly, and rethrows
 * any lookup failure as a FileNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace DevExpress.Maui.Core {
	public class ResourceStringLoader : Localizer.IStringLoader {
		private ResourceManager resourceManager;
		/// <summary>
		/// CreateResourceManager returns null when no application is running, so creation is tried
		/// again on the next access.
		/// </summary>
		ResourceManager ResourceManager => resourceManager ?? (resourceManager = CreateResourceManager());
		public ResourceStringLoader() : this(null) { }
		public ResourceStringLoader(ResourceManager resourceManager) {
			this.resourceManager = resourceManager;
		}
		public virtual bool TryGetString(string key, out string value) {
			try {
				// A missing resource set or a null manager throws here; a resource set that simply
				// lacks this key returns null instead.
				value = ResourceManager.GetString(key);
			}
			catch (Exception ex) {
				var resourceKey = ResourceManager?.BaseName ?? string.Empty;
				throw new FileNotFoundException(
					$"The {resourceKey} resource file is not found. " +
					$"Add a resource file to your project's Resource folder. Refer to the https://docs.vendor.example/MAUI/404120/localization topic for more information.",
					ex);
			}
			if (value == null)
				return false;
			return true;
		}
		private ResourceManager CreateResourceManager() {
			var appType = Application.Current?.GetType();
			if (appType == null)
				return null;
			// An application class in namespace MyApp gives the base name MyApp.Resources.
			// followed by the fixed file name.
			return new ResourceManager(appType.Namespace + ".Resources.DevExpressMaui", appType.Assembly);
		}
	}

	public static class Localizer {
		public static IStringLoader StringLoader { get; set; }

		public interface IStringLoader {
			bool TryGetString(string key, out string value);
		}
	}

	public abstract class ViewLocalizerBase<TEnum> : IMarkupExtension<string> where TEnum : struct {
		class Info {
			public string StringKey { get; set; }
			public string Value { get; set; }
		}
		/// <summary>
		/// Static in a generic class, so each enum type has its own table.
		/// </summary>
		static readonly Dictionary<TEnum, Info> Strings = new Dictionary<TEnum, Info>();

		/// <summary>
		/// For example, value Ok of an enum named Labels gives the key "Labels.Ok".
		/// </summary>
		static string EnumValueToKey(TEnum key) => $"{typeof(TEnum).Name}.{key}";

		protected static void AddString(TEnum key, string value) {
			var stringKey = EnumValueToKey(key);
			// Add throws if the same enum value is registered twice.
			Strings.Add(key, new Info() { StringKey = stringKey, Value = value });
		}

		protected static bool TryGetString(TEnum key, out string value) {
			if(!Strings.TryGetValue(key, out var info))
				throw new InvalidOperationException();
			if(Localizer.StringLoader != null && Localizer.StringLoader.TryGetString(info.StringKey, out value))
				return true;
			// Used when no loader is set or the loader has no text for this key.
			value = info.Value;
			return true;
		}
		public TEnum Id { get; set; }
		string IMarkupExtension<string>.ProvideValue(IServiceProvider serviceProvider) {
			// The result flag is ignored; the string is the loader's text or the registered
			// default.
			TryGetString(Id, out var str);
			return str;
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) {
			return ((IMarkupExtension<string>)this).ProvideValue(serviceProvider);
		}
	}
}
