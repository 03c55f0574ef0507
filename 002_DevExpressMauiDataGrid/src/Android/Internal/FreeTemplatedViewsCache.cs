/*
 * Pools idle DXGridViewContainer views per DataTemplate for reuse: PutFreeView appends a view to
 * its template's queue, creating the queue on first use, and TryGetFreeView takes the oldest one
 * back out.
 */
using System.Collections.Generic;
using Android.Views;
using Microsoft.Maui.Controls;


namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class FreeTemplatedViewsCache {
        private readonly IDictionary<DataTemplate, Queue<DXGridViewContainer>> freeTemplatedViewsCache = new Dictionary<DataTemplate, Queue<DXGridViewContainer>>();
        /// <summary>
        /// Returns false with a null view both when the template was never seen and when its queue
        /// is empty.
        /// </summary>
        public bool TryGetFreeView(DataTemplate key, out DXGridViewContainer freeView) {
            if(freeTemplatedViewsCache.TryGetValue(key, out Queue<DXGridViewContainer> freeViewsQueue))
                return freeViewsQueue.TryDequeue(out freeView);
            else {
                freeView = null;
                return false;
            }
        }
        public void PutFreeView(DataTemplate key, DXGridViewContainer freeView) {
            if(!freeTemplatedViewsCache.TryGetValue(key, out var freeViewsQueue)) {
                freeViewsQueue = new Queue<DXGridViewContainer>();
                freeTemplatedViewsCache.Add(key, freeViewsQueue);
            }
            freeViewsQueue.Enqueue(freeView);
        }
    }
}
