/*
 * An axis-aligned rectangle stored as a corner plus a size. Y grows downward, since the bottom
 * corners add Height to Y. The Vector4 constructor reads Z as width and W as height.
 */
using OpenTK;

namespace Kraken.Core
{
	public class Rect
	{
		public float Height;
		public float Width;
		public float X;

		public float Y;

		public Rect(float x, float y, float w, float h)
		{
			X = x;
			Y = y;
			Width = w;
			Height = h;
		}

		public Rect(Vector4 vec)
		{
			X = vec.X;
			Y = vec.Y;
			Width = vec.Z;
			Height = vec.W;
		}

		public Rect(Vector2 pos, Vector2 size)
		{
			X = pos.X;
			Y = pos.Y;
			Width = size.X;
			Height = size.Y;
		}

		public Vector2 TopLeft()
		{
			return new Vector2(X, Y);
		}

		public Vector2 TopRight()
		{
			return new Vector2(X + Width, Y);
		}

		public Vector2 BottomLeft()
		{
			return new Vector2(X, Y + Height);
		}

		public Vector2 BottomRight()
		{
			return new Vector2(X + Width, Y + Height);
		}

		public Vector2 Center()
		{
			return new Vector2(X + Width / 2f, Y + Height / 2f);
		}

		public Vector2 Size()
		{
			return new Vector2(Width, Height);
		}

		/// <summary>
		/// The test is half-open: the left and top edges are inside, the right and bottom are not.
		/// For example, with X=0 and Width=10, x=0 is inside and x=10 is outside.
		/// </summary>
		public bool Contains(Vector2 pt)
		{
			return pt.X >= X && pt.X < X + Width && pt.Y >= Y && pt.Y < Y + Height;
		}
	}
}
