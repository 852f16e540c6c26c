/*
 * Hangs the hook and statue Length below the rope's own anchor. The rope sprite's height is set to
 * Length, and Update re-applies the sizes and offsets every frame.
 */
using HF09.Stage3.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using System;

namespace HF09.Stage3.Objects
{
	/// <summary>
	/// Container for the statue, where it hangs during motion.
	/// </summary>
	[ObjectTag("HF09Stage3Rope")]
	public sealed class HF09Stage3Rope : CustomObject, IStage3HelicopterRope
	{
		#region Fields

		private readonly Sprite _Rope;
		private readonly Sprite _Hook;

		#endregion

		#region Properties

		public IStage3Statue Statue { get; set; }
		public TimeSpan RotationTime { get; set; }
		public float Length { get; set; }
		public float Width => _Rope.Width;
		public float MaxRotation { get; set; }
		public float Rotation { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Main constructor
		/// </summary>
		/// <param name="package"></param>
		public HF09Stage3Rope(ParsedPackage package) : base(package)
		{
			ParentAnchor = Anchor.GetAnchorByName(Name + "-Anchor", true);
			_Rope = Get<Sprite>(Name + "-Rope");
			Length = GetValue<float>("RopeLength");
			_Rope.Size = new Vector2(_Rope.Width, Length);

			_Hook = Get<Sprite>(Name + "-Hook");
			// Only the starting placement; Update overwrites the hook offset with a position that
			// depends on rotation.
			_Hook.Offset += new Vector2(0, Length);

			Statue = Get<IStage3Statue>("HF09Statue3");

			Statue.Offset = new Vector2(0, Length);
		}

		#endregion

		#region IStage3HelicopterRope

		public void Swing(bool active)
		{
			Statue.SetIdle(true);
		}

		#endregion

		#region IUpdate

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			_Rope.Size = new Vector2(_Rope.Width, Length);
			// Puts the hook on a circle of radius Length using the rope sprite's rotation in
			// radians. Rotation 0 gives (0, Length), and a positive rotation swings it toward
			// negative X; the statue stays at (0, Length).
			_Hook.Offset = new Vector2(-(float)Math.Sin(_Rope.Rotation) * Length, (float)Math.Cos(_Rope.Rotation) * Length);
			Statue.Offset = new Vector2(0, Length);
		}

		#endregion

		#region IResettable

		public void Reset()
		{
			// Only the statue is reset; rope length and rotation keep their values.
			Statue.Reset();
		}

		#endregion
	}
}
