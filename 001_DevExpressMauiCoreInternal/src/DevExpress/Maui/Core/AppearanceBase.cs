/*
 * Gives appearance objects an implicit Style looked up as a dynamic resource keyed by their
 * runtime type's full name, and applies or removes that Style through reflection. Each instance
 * serves one owner at a time: attaching sets the owner and logical parent and notifies the owner,
 * detaching clears both without notifying.
 */
using System;
using System.Reflection;
using Microsoft.Maui.Controls;
using DevExpress.Maui.Core.Internal;
namespace DevExpress.Maui.Core {
	public abstract class AppearanceBase : Element, IAppearanceElement {
		private IAppearanceOwner owner;
		/// <summary>
		/// When the resource behind this property is replaced, the old Style is removed before the
		/// new one is applied, so setters from both are never left active together.
		/// </summary>
		static readonly BindableProperty ImplicitStyleProperty = BindableProperty.Create("ImplicitStyle", typeof(Style), typeof(AppearanceBase), null, BindingMode.OneWay, null, (d, ov, nv) => ((AppearanceBase)d).OnImplicitStyleChanged((Style)ov, (Style)nv));
		void OnImplicitStyleChanged(Style oldValue, Style newValue) {
			UnApply(oldValue);
			Apply(newValue);
		}
		/// <summary>
		/// Looks up the explicit IStyle.Apply implementation by its qualified private name; if no
		/// such method is found, Value is null and Apply does nothing.
		/// </summary>
		private Lazy<MethodInfo> applyMethod = new Lazy<MethodInfo>(typeof(Microsoft.Maui.Controls.Style).GetMethod("Microsoft.Maui.Controls.IStyle.Apply", BindingFlags.NonPublic | BindingFlags.Instance));
		private Lazy<MethodInfo> unapplyMethod = new Lazy<MethodInfo>(typeof(Microsoft.Maui.Controls.Style).GetMethod("Microsoft.Maui.Controls.IStyle.UnApply", BindingFlags.NonPublic | BindingFlags.Instance));
		private void Apply(Style style) {
			if (style == null)
				return;
			var applyMethod = this.applyMethod.Value;
			if (applyMethod == null) {
				return;
			}
			applyMethod.Invoke(style, new[] { this });
		}
		private void UnApply(Style style) {
			if (style == null)
				return;
			var unapplyMethod = this.unapplyMethod.Value;
			if (unapplyMethod == null) {
				return;
			}
			unapplyMethod.Invoke(style, new[] { this });
		}
		protected AppearanceBase() {
			// Binds the style to a resource whose key is the concrete subclass's full name, so a
			// resource with that key styles every instance of that subclass.
			SetDynamicResource(ImplicitStyleProperty, GetType().FullName);
		}
		private void RaiseChanged() {
			Owner?.OnAppearanceChanged(false);
		}
		protected IAppearanceOwner Owner {
			get { return owner; }
			set {
				owner = value;
				// Making the owner the Parent places this element in the owner's element tree; an
				// owner that is not an Element leaves Parent null.
				Parent = owner as Element;
			}
		}
		void IAppearanceElement.Attach(IAppearanceOwner owner) {
			// A second Attach without a Detach between them throws.
			if (Owner != null)
				throw new Exception("Don't use styles!");
			Owner = owner;
			RaiseChanged();
		}
		void IAppearanceElement.Detach() {
			Owner = null;
		}
		/// <summary>
		/// Its signature fits a property-changed callback; the old and new values are ignored and
		/// the owner is only told that something changed.
		/// </summary>
		protected static void RaiseChanged<T, TProperty>(T b, TProperty ov, TProperty nv) where T : AppearanceBase {
			b.RaiseChanged();
		}
		internal bool TestIsAttached { get => owner != null; }
	}
}
