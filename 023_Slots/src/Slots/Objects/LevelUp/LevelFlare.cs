/*
 * Drives a single flare sprite that spins at a package-configured speed and is tinted through its
 * own HSV shader. Every scale and scale-origin member forwards to that sprite, and Dispose
 * releases the shader that the constructor created.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Slots.Objects.LevelUp
{
	[ObjectTag("LevelFlare")]
	public sealed class LevelFlare : CustomObject, IScalable, IScaleOrigin
	{
		public float Scale
		{
			set => _Flare.Scale = value;
		}

		public float ScaleX
		{
			get => _Flare.ScaleX;
			set => _Flare.ScaleX = value;
		}

		public float ScaleY
		{
			get => _Flare.ScaleY;
			set => _Flare.ScaleY = value;
		}

		public Vector2 ScaleOrigin
		{
			get => _Flare.ScaleOrigin;
			set => _Flare.ScaleOrigin = value;
		}

		private readonly Sprite _Flare;
		private readonly HsvShader _Shader;
		private readonly float _RotationSpeed;

		public LevelFlare(ParsedPackage package) : base(package)
		{
			_Flare = Get<Sprite>("LevelUpFlare");
			_Shader = new HsvShader
			{
				HSVOffset = GetValue<Vector3>("FlareHsv")
			};
			_Flare.SetCustomShader(_Shader);
			
			_RotationSpeed = GetValue<float>("RotationSpeed");
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			// Rotation advances by speed times elapsed seconds, so it does not depend on frame
			// rate. For example, a RotationSpeed of 2 over a 0.25 s frame adds 0.5.
			_Flare.Rotation += _RotationSpeed * (float) timeSinceLastUpdate.TotalSeconds;
			// Recomputed every frame as half the current size, so the spin stays centred if the
			// sprite is resized.
			_Flare.RotationOrigin = _Flare.GetSize() / 2;
		}

		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			_Flare.SetWorldScaleOrigin(worldOrigin);
		}

		public override void Dispose()
		{
			base.Dispose();
			// The shader is built in the constructor rather than taken from the package, so this
			// object disposes it after the base cleanup.
			_Shader.Dispose();
		}
	}
}
