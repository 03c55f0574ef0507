/*
 * Hosts at most one child view. It sizes itself to the child's measured height at the width it was
 * given. A TextView child is placed by its own gravity, while any other child is stretched over
 * the whole area.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ViewContainer : ViewGroup {
		global::Android.Graphics.Rect containerRect = new global::Android.Graphics.Rect();
		global::Android.Graphics.Rect childRect = new global::Android.Graphics.Rect();
		public ViewContainer(Context context) : base(context) {
		}
		public View Child {
			get { return ChildCount > 0 ? GetChildAt(0) : null; }
			set {
				// Assigning the current sole child does nothing, which avoids a needless remove
				// and re-add.
				if(ChildCount == 1 && GetChildAt(0) == value) return;
				RemoveAllViews();
				if(value != null) {
					AddView(value);
				}
			}
		}
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
			if(Child != null) {
				// The child gets an exact width equal to the container's, and then the container
				// takes the child's height exactly.
				Child.Measure(MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpecMode.Exactly), heightMeasureSpec);
				base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(Child.MeasuredHeight, MeasureSpecMode.Exactly));
			} else {
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}
		}
		protected override void OnLayout(bool changed, int left, int top, int right, int bottom) {
			var width = right - left;
			var height = bottom - top;
			if(Child is TextView childControl) {
				containerRect.Set(0, 0, width, height);
				Gravity.Apply(childControl.Gravity, childControl.MeasuredWidth, childControl.MeasuredHeight, containerRect, childRect);
				childControl.Layout(childRect.Left, childRect.Top, childRect.Right, childRect.Bottom);
				return;
			}
			Child?.Layout(0, 0, width, height);
		}
	}
}
