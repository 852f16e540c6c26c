/*
 * Builds a scrolling list of changelog entries from language strings and keeps its clip rectangle
 * in step with scaling. SetVersionNumber clones the template TextPrinter once per entry and puts
 * each clone in its own list container. Every scale and origin setter pushes its value to each
 * clone and then recomputes the clip from the shared _Scale and _ScaleOrigin.
 */
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.UI;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Language;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.UI.Components;

namespace CALLANIX.Modules.UI.Popups.Elements
{
	[ObjectTag("ChangelogText")]
	public sealed class ChangelogText : CustomObject, IChangelogText
	{
		/// <summary>
		/// Holds the entry clones made by SetVersionNumber; it is never cleared, so a second call
		/// appends to the earlier entries.
		/// </summary>
		private readonly List<TextPrinter> _Text = new List<TextPrinter>();

		private readonly ScrollableList _ScrollableList;
		private readonly Container _ListContainer;

		private Vector2 _Scale = Vector2.One;
		public float Scale
		{
			get => _Scale.X;
			set
			{
				_Scale = new Vector2(value, value);
				foreach (var s in _Text)
				{
					s.Scale = value;
				}
				UpdateClipper();
			}
		}

		public float ScaleX
		{
			get => _Scale.X;
			set
			{
				_Scale = new Vector2(value, _Scale.Y);
				foreach (var s in _Text)
				{
					s.ScaleX = value;
				}
				UpdateClipper();
			}
		}

		public float ScaleY
		{
			get => _Scale.Y;
			set
			{
				_Scale = new Vector2(_Scale.X, value);
				foreach (var s in _Text)
				{
					s.ScaleY = value;
				}
				UpdateClipper();
			}
		}

		private Vector2 _ScaleOrigin;
		public Vector2 ScaleOrigin
		{
			get => _ScaleOrigin;
			set
			{
				_ScaleOrigin = value;
				foreach (var s in _Text)
				{
					s.ScaleOrigin = value;
				}
				UpdateClipper();
			}
		}

		public ChangelogText(ParsedPackage package)
			: base(package)
		{
			_ListContainer = Container.GetContainerByName(GetValue<string>("ListContainer"));
			// Horizontal lock is on and vertical lock is off, and the list is as wide as the
			// container.
			_ScrollableList = new ScrollableList(_ListContainer, GetValue<string>("ListContainerPrefix"), -1, _ListContainer.Width, 0.1f)
			{
				VerticalLock = false,
				HorizontalLock = true
			};
			Add(_ScrollableList);
		}

		public void SetVersionNumber(string versionNumber)
		{
			var version = "v" + versionNumber;
			var baseText = Get<TextPrinter>();
			// Strings are picked by a prefix built from the version number and "ChangeLogEntry";
			// empty ones are skipped below.
			var strings = LanguageManager.GetStrings(s => s.StartsWith("v" + version + "ChangeLogEntry"));
			foreach (var s in strings)
			{
				if (string.IsNullOrEmpty(s))
					continue;

				var text = (TextPrinter)baseText.Copy();
				Add(text);
				text.Visible = true;
				text.Text = s;
				// The container has to exist before Containers.Last() is read, or the text would
				// bind to the previous entry's container.
				_ScrollableList.CreateContainer(new[] { text });
				text.TextContainer = _ScrollableList.Containers.Last();

				_Text.Add(text);
			}
			// Resets the clip to the unscaled bounds; the next scale or origin change recomputes
			// it through UpdateClipper.
			_ScrollableList.ClipperBounds = _ListContainer.Bounds;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		private void UpdateClipper()
		{
			// Example: position (100, 50), origin (200, 150), bounds size (Z, W) of (400, 300) and
			// scale 0.5 give an offset of (50, 50) and a clip of (150, 100, 200, 150).
			var lcSize = new Vector2(_ListContainer.Bounds.Z * _Scale.X, _ListContainer.Bounds.W * _Scale.Y);
			var lcScaleDiff = (_ScaleOrigin - _ListContainer.Position) * (1f - _Scale.X);
			var lcPos = _ListContainer.Position + lcScaleDiff;
			_ScrollableList.ClipperBounds = new Vector4(lcPos.X, lcPos.Y, lcSize.X, lcSize.Y);
		}

		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			_ScaleOrigin = worldOrigin;
			foreach (var s in _Text)
			{
				s.SetWorldScaleOrigin(worldOrigin);
			}
			UpdateClipper();
		}
	}
}
