// Stands in for Mono.Android's Android.Views.MotionEvent: a touch as the screen reports it
// (action with the pointer index in its second byte, and per pointer its id and position).
namespace Android.Views
{
	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly int[] _PointerIds;
		readonly float[] _X;
		readonly float[] _Y;

		/// <summary>Host call: a touch of one pointer (id 0).</summary>
		public MotionEvent(MotionEventActions action, float x, float y) : this(action, new[] { 0 }, new[] { x }, new[] { y })
		{
		}

		/// <summary>Host call: a touch of several pointers; index i of each array is pointer i.</summary>
		public MotionEvent(MotionEventActions action, int[] pointerIds, float[] x, float[] y)
		{
			Action = action;
			_PointerIds = pointerIds;
			_X = x;
			_Y = y;
		}

		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
		public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
		public int PointerCount => _PointerIds.Length;

		public int GetPointerId(int pointerIndex) => _PointerIds[pointerIndex];

		public float GetX() => _X[0];
		public float GetY() => _Y[0];
		public float GetX(int pointerIndex) => _X[pointerIndex];
		public float GetY(int pointerIndex) => _Y[pointerIndex];
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		PointerDown = 5,
		PointerUp = 6,
		PointerIndexShift = 8,
		Mask = 0xff,
		PointerIndexMask = 0xff00
	}
}
