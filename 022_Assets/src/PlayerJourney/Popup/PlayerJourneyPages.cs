/*
 * Shows a step's pages one at a time inside a clipped window and slides between them. Generate
 * loads one texture per page for the given step and uses the package's template sprite for the
 * first page and hidden copies for the rest. It then resets to page 0. Next and Previous wrap the
 * page index and call MovePages, which tweens the outgoing page off one side while the incoming
 * page slides in from the other. When the slide finishes, MovePages swaps the current page and
 * notifies registered listeners of the page now in view. The scale members forward each value to
 * every page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Data.PlayerJourney;
using Core.Interfaces.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using PlayerJourney.Data;
using Object = Kraken.Core.Object;

namespace PlayerJourney.Popup
{
    [ObjectTag("PlayerJourneyPages")]
    public sealed class PlayerJourneyPages : CustomObject, IScalable, IScaleOrigin, INotifier<IPlayerJourneyPageListener>
    {
        /// <summary>
        /// Unnamed sprite from the package. It becomes page 0, every other page is copied from it,
        /// and its width is the slide distance.
        /// </summary>
        private readonly Sprite _TemplatePage;
        private readonly Anchor _PageAnchor;
        private readonly string _PageTexturePath;
        private readonly int _TextureStartIndex;
        private readonly float _PageWidth;
        private readonly Vector2 _ClipperSize;
        private readonly int _PageLimit;

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly List<PlayerJourneyPageData> _PageData = new List<PlayerJourneyPageData>();
        private readonly List<Sprite> _Pages = new List<Sprite>();

        private readonly Notifier<IPlayerJourneyPageListener> _Notifier = new Notifier<IPlayerJourneyPageListener>();

        private PlayerJourneyStep _Step;
        /// <summary>
        /// Clip rectangle as (x, y, width, height): the page anchor's absolute position plus the
        /// package's clipper size, set in Generate.
        /// </summary>
        private Vector4 _PageClipper;
        private Sprite _CurrentPage;
        /// <summary>
        /// Set only while a slide runs and reset to null when the tween completes.
        /// </summary>
        private Sprite _NextPage;
        private int _PageIndex;
        private float _Scale;
        private float _ScaleX;
        private float _ScaleY;
        private Vector2 _ScaleOrigin;

        public PlayerJourneyPages(ParsedPackage package) : base(package, true, false)
        {
            _PageAnchor = Anchor.GetAnchorByName(Name + "-Anchor");
            _PageData = GetAll<PlayerJourneyPageData>();
            _TemplatePage = Get<Sprite>(null);
            _PageTexturePath = GetValue<string>("PageTexturePath");
            _TextureStartIndex = GetValue<int>("PageTexturePathStartIndex");
            _PageWidth = _TemplatePage.Width;
            _ClipperSize = GetValue<Vector2>("PageClipperSize");
            _PageLimit = GetValue<int>("PageLimit");
        }

        public int Count { get { return _Pages.Count; } }
        public int CurrentPage { get { return _PageIndex; } }
        /// <summary>
        /// True from the start of a slide until its completion callback runs. Next and Previous do
        /// not check it themselves.
        /// </summary>
        public bool IsCycling { get; private set; }

        /// <summary>
        /// Create the pages of the given step from the page texture path.
        /// </summary>
        public void Generate(PlayerJourneyStep step)
        {
            _PageClipper = new Vector4(_PageAnchor.GetAbsolutePosition().X, _PageAnchor.GetAbsolutePosition().Y,
                _ClipperSize.X, _ClipperSize.Y);
            _Step = step;
            // The page count comes from the first data entry whose Step matches the given step.
            int amount = _PageData.FirstOrDefault(p => p.Step == _Step).PageCount;
            var textures = new List<Texture>();
            // Texture indices run from the start index for amount entries, so start 1 with three
            // pages loads indices 1, 2 and 3. The path format gets the step name as {0} and the
            // index as {1}.
            for (int i = _TextureStartIndex; i < amount + _TextureStartIndex; i++)
            {
                var path = string.Format(_PageTexturePath, _Step.GetName(), i);
                textures.Add(TextureManager.GetTexture(path));
            }

            for (int i = 0; i < textures.Count; i++)
            {
                // The first texture goes onto the template itself, which stays visible. Later
                // pages are new copies, hidden and parented to the page anchor so they share its
                // position.
                if (i == 0)
                {
                    _TemplatePage.Texture = textures[i];
                    _TemplatePage.SetClipperBounds(_PageClipper);
                    _TemplatePage.SetClipperState(true);
                    _Pages.Add(_TemplatePage);
                }
                else
                {
                    var copyPage = (Sprite) _TemplatePage.Copy();
                    copyPage.Texture = textures[i];
                    copyPage.ParentAnchor = _PageAnchor;
                    copyPage.Visible = false;
                    // Every page gets the same clipper rectangle, so each is clipped to the window
                    // while it slides.
                    copyPage.SetClipperBounds(_PageClipper);
                    copyPage.SetClipperState(true);
                    AddSprite(copyPage);
                    _Pages.Add(copyPage);
                }
            }

            // Generate needs at least one page: with none, _Pages[0] throws.
            _PageIndex = 0;
            _CurrentPage = _Pages[_PageIndex];
        }

        /// <summary>
        /// Move to the next page.
        /// </summary>
        public void Next()
        {
            // With zero or one page there is nothing to slide to, so the index and the pages stay
            // as they are.
            if (_Pages.Count <= 1)
            {
                return;
            }

            // Wraps forward: with three pages, index 2 becomes 0. The negative amount sends the
            // current page left while the next page enters from the right.
            _PageIndex = ++_PageIndex % _Pages.Count;
            MovePages(-_PageWidth);
        }

        /// <summary>
        /// Move to the previous page.
        /// </summary>
        public void Previous()
        {
            if (_Pages.Count <= 1)
            {
                return;
            }
            
            // Adding the count before the modulo keeps the result non-negative: with three pages,
            // index 0 becomes (-1 + 3) % 3 = 2.
            _PageIndex = (--_PageIndex + _Pages.Count ) % _Pages.Count;
            MovePages(_PageWidth);
        }

        private void MovePages(float amount)
        {
            IsCycling = true;
            // The incoming page starts one page width on the side opposite its travel. For Next
            // (amount = -width) it starts at +width and slides to 0 while the current page slides
            // to -width.
            _NextPage = _Pages[_PageIndex];
            _NextPage.XOffset = amount * -1;
            _NextPage.Visible = true;
            // Both tweens last 0.5 seconds with the same easing, so the two pages move in step.
            _Tweener.Tween(_CurrentPage, new {XOffset = amount}, 0.5f)
                .Ease(Ease.ExpoOut);
            _Tweener.Tween(_NextPage, new {XOffset = 0}, 0.5f)
                .Ease(Ease.ExpoOut)
                .OnComplete(() =>
                {
                    // Hiding the outgoing page and resetting its offset to 0 leaves it ready to
                    // slide in again later. Listeners receive the new index only after this swap.
                    _CurrentPage.Visible = false;
                    _CurrentPage.XOffset = 0;
                    _CurrentPage = _NextPage;
                    _NextPage = null;

                    _Notifier.Invoke<IPlayerJourneyPageListener>(p => p.OnPlayerJourneyPageInView(_PageIndex));

                    IsCycling = false;
                });
        }

        public void SetClipperState(bool state)
        {
            // Changes only the page currently in view; the other pages keep their clipper state.
            _CurrentPage.SetClipperState(state);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public float Scale
        {
            get { return _Scale; }
            set
            {
                _Scale = value;
                foreach (Sprite page in _Pages)
                {
                    page.Scale = _Scale;
                }
            }
        }

        public float ScaleX
        {
            get { return _ScaleX; }
            set
            {
                _ScaleX = value;
                foreach (Sprite page in _Pages)
                {
                    page.ScaleX = _ScaleX;
                }
            }
        }

        public float ScaleY
        {
            get { return _ScaleY; }
            set
            {
                _ScaleY = value;
                foreach (Sprite page in _Pages)
                {
                    page.ScaleY = _ScaleY;
                }
            }
        }

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                foreach (Sprite page in _Pages)
                {
                    page.ScaleOrigin = _ScaleOrigin;
                }
            }
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            ScaleOrigin = worldOrigin;
            foreach (Sprite page in _Pages)
            {
                page.SetWorldScaleOrigin(worldOrigin);
            }
        }

        public void RegisterListener(IPlayerJourneyPageListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IPlayerJourneyPageListener listener)
        {
            _Notifier.Deregister(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Every page is disposed, including the template that serves as page 0.
            foreach (var page in _Pages)
            {
                page.Dispose();
            }

            _Pages.Clear();
        }
    }
}
