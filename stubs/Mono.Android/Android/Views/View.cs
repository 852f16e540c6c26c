// Stands in for Mono.Android's Android.Views.View: nothing is drawn; a view holds its state
// (id, visibility, layout params, z, touch listener) and passes touches to its listener, then to itself.
using Android.Content;
using Android.Util;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		internal ViewGroup _Parent;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public Context Context { get; }
		public int Id { get; set; } = NoId;
		public ViewStates Visibility { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public float Z { get; set; }

		/// <summary>The listener set by SetOnTouchListener.</summary>
		public IOnTouchListener TouchListener { get; private set; }

		public void SetZ(float z)
		{
			Z = z;
		}

		public void SetOnTouchListener(IOnTouchListener listener)
		{
			TouchListener = listener;
		}

		/// <summary>Moves the view to the end of its parent's children (drawn last, on top).</summary>
		public virtual void BringToFront()
		{
			_Parent?.MoveToFront(this);
		}

		public virtual void RequestLayout()
		{
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (TouchListener != null && TouchListener.OnTouch(this, e))
				return true;

			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e) => false;

		internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

		public interface IOnTouchListener
		{
			bool OnTouch(View v, MotionEvent e);
		}
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}
}
