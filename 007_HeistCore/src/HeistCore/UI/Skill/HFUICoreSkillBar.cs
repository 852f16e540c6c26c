/*
 * Places an indicator and two markers along a container, each at a fraction of the container's
 * width. The min and max markers show the win range, which comes from package values at
 * construction and can be replaced with SetWinRange. The Progress setter moves the indicator,
 * clamped to the skill range, but only while Active is true.
 */
using System;
using Core.Interfaces.Heist.UI.Skill;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using OpenTK;

namespace HeistCore.UI.Skill
{
	[ObjectTag("HFUICoreSkillBar")]
	public sealed class HFUICoreSkillBar : CustomObject, IHFUISkillBar
	{
		public bool Active { get; set; }

		private readonly OpenTK.Vector2 _SkillRange = new Vector2(0.0f, 1.0f);
		private OpenTK.Vector2 _WinRange = new Vector2(0.0f, 0.0f);

		private readonly Container _MainContainer;

		private readonly Sprite _Indicator, _MinMarker, _MaxMarker;

		private float _Progress;
		
		public float Progress 
		{
			get { return _Progress; }
			set
			{
				// The raw value is stored before the Active check, so an inactive bar reports it
				// unclamped and leaves its indicator where it was.
				_Progress = value;

				if (!Active)
					return;

				if (_Progress < _SkillRange.X)
					_Progress = _SkillRange.X;
				else if (_Progress > _SkillRange.Y)
					_Progress = _SkillRange.Y;

				// The offset is width times fraction, so a width of 200 and progress 0.25 put the
				// indicator 50 units in; the vertical offset is kept.
				_Indicator.Offset = new OpenTK.Vector2(_MainContainer.Width * _Progress, _Indicator.Offset.Y);
			}
		}

		private readonly TextPrinter _Label;

		public HFUICoreSkillBar(ParsedPackage package) : base(package, true, false)
		{
			_MainContainer = Get<Container>($"{Name}-Container", ignoreNull: false);

			_WinRange = new OpenTK.Vector2(GetValue<float>("WinRange-Min"), GetValue<float>("WinRange-Max"));
			_SkillRange = new OpenTK.Vector2(GetValue<float>("SkillRange-Min"), GetValue<float>("SkillRange-Max"));
			
			_Indicator = Get<Sprite>($"{Name}-Indicator", ignoreNull: false);
			_MinMarker = Get<Sprite>($"{Name}-MinMarker", ignoreNull: false);
			_MinMarker.Offset = new OpenTK.Vector2(_MainContainer.Width * _WinRange.X, _MinMarker.Offset.Y);

			_MaxMarker = Get<Sprite>($"{Name}-MaxMarker", ignoreNull: false);
			_MaxMarker.Offset = new OpenTK.Vector2(_MainContainer.Width * _WinRange.Y, _MaxMarker.Offset.Y);
			
			_Label = Get<TextPrinter>($"{Name}Text", ignoreNull: false);

			// The bar starts at the middle of the win range, so 0.3..0.7 gives 0.2 + 0.3 = 0.5.
			// Active has not been set by this point, so this only stores the value.
			Progress = (float)((_WinRange.Y - _WinRange.X) / 2.0f) + _WinRange.X;
		}

		public void SetWinRange(float minSkill, float maxSkill)
		{
			_WinRange = new OpenTK.Vector2(minSkill, maxSkill);

			_MinMarker.Offset = new OpenTK.Vector2(_MainContainer.Width * _WinRange.X, _MinMarker.Offset.Y);
			_MaxMarker.Offset = new OpenTK.Vector2(_MainContainer.Width * _WinRange.Y, _MaxMarker.Offset.Y);
		}

		public void SetText(string label)
		{
			_Label.Text = label;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
	}
}
