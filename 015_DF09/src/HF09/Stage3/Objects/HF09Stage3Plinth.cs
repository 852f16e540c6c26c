/*
 * Shows the plinth the statue must land on. Its glow sprite both marks where the top is and lights
 * up, optionally through an HSV shader. Two dust animations play on a successful placement, and
 * Reset hides and rewinds everything.
 */
using HF09.Stage3.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;

namespace HF09.Stage3.Objects
{
	/// <summary>
	/// Plinth, where you have to place the statue.
	/// </summary>
	[ObjectTag("HF09Stage3Plinth")]
	public sealed class HF09Stage3Plinth : CustomObject, IStage3Plinth
	{
		#region Fields

		private readonly Sprite _GlowSprite;
		private readonly AnimSprite _LeftDust, _RightDust;

		/// <summary>
		/// Shader for the tinted glow: the hue part of the offset is a converted, negated paint
		/// hue, and the other two components are 1.
		/// </summary>
		private readonly HsvShader _Shader = new HsvShader() { HSVOffset = new Vector3(-ConversionMethods.PaintHueToHsvHue(125.0f), 1, 1) };
		
		#endregion

		#region Constructor

		/// <summary>
		/// Main constructor
		/// </summary>
		/// <param name="package"></param>
		public HF09Stage3Plinth(ParsedPackage package) : base(package)
		{
			_GlowSprite = Get<Sprite>();

			_LeftDust = Get<AnimSprite>(Name + "-DustLeft");
			_RightDust = Get<AnimSprite>(Name + "-DustRight");
		}

		#endregion

		#region IStage3Plinth

		/// <summary>
		/// Return the top of the plinth position, without affecting its offset.
		/// </summary>
		public Vector2 TopPosition => new Vector2(_GlowSprite.GetCenterPosition().X, _GlowSprite.GetCenterPosition().Y - _GlowSprite.Height / 2.0f);

		public void ShowDust()
		{
			_LeftDust.Visible = true;
			_LeftDust.Playing = true;

			_RightDust.Visible = true;
			_RightDust.Playing = true;
		}

		/// <summary>
		/// The shader choice and visibility are independent. Passing false for makeRed clears the
		/// custom shader, and a hidden glow still keeps whichever shader was set last.
		/// </summary>
		public void SetGlow(bool active, bool makeRed)
		{
			_GlowSprite.SetCustomShader(makeRed ? _Shader : null);
			_GlowSprite.Visible = active;
		}

		#endregion

		#region IUpdate

		public override void Update(TimeSpan timeSinceLastUpdate) { }

		#endregion

		#region IResettable

		/// <summary>
		/// Rewinding both dust animations to frame 0 makes the next ShowDust play them from the
		/// start.
		/// </summary>
		public void Reset()
		{
			SetGlow(false, false);
			_LeftDust.CurrentFrame = 0;
			_RightDust.CurrentFrame = 0;
			_LeftDust.Visible = false;
			_RightDust.Visible = false;
			_LeftDust.Playing = false;
			_RightDust.Playing = false;
		}

		#endregion
	}

}
