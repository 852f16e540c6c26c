/*
 * Shows the version and a player GUID as two text lines that can be shown or hidden together.
 * SetGuid shortens the GUID when GameCore.Debug is false and wraps it to a configured line length.
 * IToggle only affects visibility; its listener and enable methods do nothing.
 */
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using System.Collections.Generic;
using Kraken.Core.GameLogic;
using System;

namespace CALLANIX.Modules.UI.Popups.Elements
{
	[ObjectTag("VersionText")]
	public sealed class VersionText : CustomObject, IVersionText, IToggle
	{
		private readonly TextPrinter _VersionText;
		private readonly TextPrinter _GuidText;

		public VersionText(ParsedPackage package)
			: base(package)
		{
			_VersionText = Get<TextPrinter>("VersionText");
            _GuidText = Get<TextPrinter>("PlayerGuid");
        }

		public void SetGuid(string guid)
		{
			var fGuid = FormatGuid(guid);

            var maxCharacters = GetValue<int>("MaxCharactersPerLine");
            if (maxCharacters > 0)
			{
				// Example: "abcdefghij" with a limit of 4 becomes "abcd\nefg\nhij"; a limit of
				// zero or less leaves the text on one line.
				var readIndex = maxCharacters;
				while (readIndex < fGuid.Length)
				{
					fGuid = fGuid.Insert(readIndex, "\n");
					readIndex += maxCharacters;
				}
			}

			_GuidText.Text = fGuid;
		}

		public void SetVersionHandler(IVersionHandler versionHandler)
		{
			_VersionText.Text = "v" + versionHandler.GetVersion();
		}

		private string FormatGuid(string guid)
		{
			if (GameCore.Debug)
				return guid;

			var split = guid.Split('-');
			// Keeps the first two dash-separated groups, so "aaaa-bbbb-cccc" becomes "aaaa-bbbb";
			// with two or fewer groups the GUID is returned unchanged.
			if (split.Length > 2)
			{
				return (split[0] + '-' + split[1]);
			}
			return guid;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void SetEnabled(bool toEnable)
		{
		}

		public void ConfigChanged(Dictionary<string, object> data)
		{
		}

		public void RegisterListener(IToggleListener listener)
		{
		}

		public void DeregisterListener(IToggleListener listener)
		{
		}

		public void SetActive(bool toActive)
		{
			_GuidText.Visible = toActive;
            _VersionText.Visible = toActive;
		}

		public void Toggle()
		{
			// Each text is flipped on its own, so texts whose visibility differs stay out of step.
			_GuidText.Visible = !_GuidText.Visible;
            _VersionText.Visible = !_VersionText.Visible;
        }
	}
}
