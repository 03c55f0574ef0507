/*
 * Markup extension that picks one of five values by current screen size and keeps the choice
 * updated as the display changes. Subclasses supply the screen measure and the four thresholds.
 * ProvideValue records the target property, converts the values once and subscribes to
 * DisplayHelper.MainDisplayInfoChanged. Each change recomputes the value through GetValue and
 * pushes it out through SetValue. Targets are held by weak reference, and the handler removes
 * itself on the first change after they are gone.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core.Internal {
    public abstract class OnScreenSizeExtensionBase : IMarkupExtension
    {
        static object Unset => BindableProperty.UnsetValue;
        public object ExtraLarge { get; set; } = Unset;
        public object Large { get; set; } = Unset;
        public object Medium { get; set; } = Unset;
        public object Small { get; set; } = Unset;
        public object ExtraSmall { get; set; } = Unset;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        object extraLargeValue, largeValue, mediumValue, smallValue, extraSmallValue;

        BindableProperty prop = null;
        PropertyInfo propInfo = null;

        /// <summary>
        /// Only one of these is set: targetRef for a direct property, bindingSourceRef for a
        /// Setter.
        /// </summary>
        WeakReference targetRef;
        WeakReference bindingSourceRef;

        public abstract double ExtraLargeThreshold { get; set; }
        public abstract double LargeThreshold { get; set; }
        public abstract double MediumThreshold { get; set; }
        public abstract double SmallThreshold { get; set; }

        protected abstract double GetCurrentScreenSize();

        public object ProvideValue(IServiceProvider serviceProvider) {
            var target = serviceProvider?.GetService<IProvideValueTarget>();
            if(target == null) { throw new ArgumentException(); }

            object targetObject = target.TargetObject;
            if(targetObject is Setter setter) prop = setter.Property;
            else {
                // Held weakly so that the subscription to the display event doesn't keep the
                // target alive.
                targetRef = new WeakReference(targetObject);
                prop = target.TargetProperty as BindableProperty;
                propInfo = target.TargetProperty as PropertyInfo;
            }

            Type targetType = prop?.ReturnType ?? propInfo?.PropertyType 
                ?? throw new InvalidOperationException("Cannot determine property type.");

            extraLargeValue = OnDisplaySizeExtension.Convert(ExtraLarge, targetType, Converter, ConverterParameter);
            largeValue = OnDisplaySizeExtension.Convert(Large, targetType, Converter, ConverterParameter);
            mediumValue = OnDisplaySizeExtension.Convert(Medium, targetType, Converter, ConverterParameter);
            smallValue = OnDisplaySizeExtension.Convert(Small, targetType, Converter, ConverterParameter);
            extraSmallValue = OnDisplaySizeExtension.Convert(ExtraSmall, targetType, Converter, ConverterParameter);

            DisplayHelper.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            // A Setter has no single target object to write to later, so it receives a one-way
            // Binding to a private BindingSource; updating that source's Value then flows through
            // the binding.
            if (targetObject is Setter) {
                var source = new BindingSource();
                source.Value = GetValue();

                // Only the Binding references the source strongly; once the source is collected,
                // the weak reference lets the handler unsubscribe.
                bindingSourceRef = new WeakReference(source);

                return new Binding {
                    Mode = BindingMode.OneWay,
                    Path = nameof(BindingSource.Value),
                    Source = source
                };
            }
            else {
                return GetValue();
            }
        }

        void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e) {
            var target = targetRef?.Target;
            var bindingSource = (BindingSource)bindingSourceRef?.Target;
            // With both targets collected, the handler detaches itself, which releases this
            // extension from the static event.
            if(target == null && bindingSource == null) {
                DisplayHelper.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
            } else {
                var value = GetValue();
                SetValue(target ?? bindingSource, value);
            }
        }
        void SetValue(object target, object value) {
            if(target is BindingSource b) {
                b.Value = value;
            }
            else if(prop != null) {
                var bindableObject = (BindableObject)target;
                // DispatchIfRequired runs the set on the object's dispatcher thread, calling it
                // directly when already there.
                bindableObject.Dispatcher.DispatchIfRequired(() =>
                    bindableObject.SetValue(prop, value)
                );
            }
            else if(propInfo != null
                    ) {
                // A plain CLR property is set directly through reflection, on the calling thread.
                propInfo.SetValue(target, value);
            }
        }
        /// <summary>
        /// The current measure, Unset and the five converted values from smallest up are passed,
        /// with the four thresholds, to ON.ScreenSizeCore.
        /// </summary>
        object GetValue() {
            return ON.ScreenSizeCore(GetCurrentScreenSize(), Unset,
                extraSmallValue, smallValue, mediumValue, largeValue, extraLargeValue,
                SmallThreshold, MediumThreshold, LargeThreshold, ExtraLargeThreshold);
        }
        /// <summary>
        /// Raises PropertyChanged only when Value actually changes, since SetPropertyHelper skips
        /// equal values, so an unchanged result causes no binding update.
        /// </summary>
        class BindingSource : INotifyPropertyChanged
        {
            static readonly PropertyChangedEventArgs ValueChangedArgs = new PropertyChangedEventArgs(nameof(Value));
            object value;

            public object Value
            {
                get => value;
                set => SetPropertyHelper.Set(ref this.value, value, () => PropertyChanged?.Invoke(this, ValueChangedArgs));
            }

            public event PropertyChangedEventHandler PropertyChanged;   
        }
    }
}    
