/*
 * Hooks the library into a MAUI app builder and collects view handler registrations that may
 * arrive before the handlers collection exists. Early registrations are queued in a static
 * dictionary; when the initializer service runs it fetches the collection, flushes the queue into
 * it, and later registrations go straight to the collection.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Compatibility.Hosting;
using Microsoft.Maui.Hosting;
using DevExpress.Data.Helpers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core;

namespace DevExpress.Maui {
	public static class MauiAppBuilderExtensions {
		public static MauiAppBuilder UseDevExpress(this MauiAppBuilder builder, bool useLocalization = false) {
			if (ON.iOS)
				SecurityHelper.ForcePartialTrustMode = true;
			if (useLocalization)
				Localizer.StringLoader = new ResourceStringLoader();
			// TryAddEnumerable keeps repeated calls from registering the initializer more than
			// once.
			builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IMauiInitializeService, DevExpressHandlers.Initializer>());
			builder.UseMauiCompatibility();
			return builder;
		}
	}

	static class DevExpressHandlers {
		static readonly Dictionary<System.Type, System.Type> PendingHandlers = new Dictionary<Type, Type>();
		static IMauiHandlersCollection HandlersCollection;

		public static void TryAddHandler<TElement, THandler>() where TElement : IView where THandler : IViewHandler {
			if(HandlersCollection == null)
				PendingHandlers[typeof(TElement)] = typeof(THandler);
			else
				HandlersCollection.TryAddHandler<TElement, THandler>();
		}

		internal class Initializer : IMauiInitializeService {
			public void Initialize(IServiceProvider services) {
				if (HandlersCollection == null)
					HandlersCollection = services.GetRequiredService<IMauiHandlersFactory>().GetCollection();
				foreach(var e in PendingHandlers) {
					HandlersCollection.TryAddHandler(e.Key, e.Value);
				}
				// Clearing keeps a later Initialize call from adding these handlers again.
				PendingHandlers.Clear();
			}
		}
	}
}
