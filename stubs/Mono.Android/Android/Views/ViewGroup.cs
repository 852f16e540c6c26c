// Stands in for Mono.Android's Android.Views.ViewGroup: a view holding child views, and its layout params.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
	public abstract class ViewGroup : View
	{
		readonly List<View> _Children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ChildCount => _Children.Count;

		public View GetChildAt(int index) => _Children[index];

		/// <summary>
		/// A child that already has a parent is added again here and its parent is reassigned,
		/// where Android throws IllegalStateException.
		/// </summary>
		public virtual void AddView(View child)
		{
			_Children.Add(child);
			child._Parent = this;
		}

		/// <summary>Adds the child at the index of the children (0: drawn first, beneath the others).</summary>
		public virtual void AddView(View child, int index)
		{
			_Children.Insert(index, child);
			child._Parent = this;
		}

		internal void MoveToFront(View child)
		{
			_Children.Remove(child);
			_Children.Add(child);
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;

			foreach (var child in _Children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}

			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1;
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}
}
