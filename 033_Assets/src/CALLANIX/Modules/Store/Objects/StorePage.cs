/*
 * Lays out one page of store elements, plays its entrance animation and switches element input on
 * only after that animation ends. The popup animator is given every child object by name and calls
 * back into OnAnimationComplete, which marks the page in view and enables the elements. While
 * enabled, the page listens to each element and plays a press sound when a product is selected.
 * Scale and origin changes are stored and pushed down to every element; SetMobileVersion rewrites
 * container heights and row offsets from package values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("StorePage")]
    public sealed class StorePage : CustomObject, IStorePage, IPopupAnimatorListener, IProductSelectListener
    {
        public List<IStoreElement> Elements { get; }

        private readonly IPopupAnimator _Animator;
        private readonly ISoundEffect _StoreElementPressSound;

        /// <summary>
        /// The getters return the stored page value, not a value read back from the elements.
        /// </summary>
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                foreach (var s in Elements)
                    s.Scale = value;
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (var s in Elements)
                    s.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                foreach (var s in Elements)
                    s.ScaleY = value;
            }
        }

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                foreach (var s in Elements)
                    s.ScaleOrigin = value;
            }
        }

        private Vector2 _Scale = Vector2.One;
        private Vector2 _ScaleOrigin;

        private bool _InView;

        public StorePage(ParsedPackage package) : base(package)
        {
            Elements = GetAll<IStoreElement>();
            _Animator = Get<IPopupAnimator>();
            // ToDictionary throws if two child objects share a name, so names within the page must
            // be unique.
            _Animator.Initialise(GetAll<GameObject>().ToDictionary(s => s.Name, s => (GameObject) s));
            _Animator.RegisterListener(this);
            // The sound is looked up by the page name plus a suffix and may be missing, hence the
            // null check when played.
            _StoreElementPressSound = Get<ISoundEffect>(Name + "-StoreElementPressSound");
        }

        public void SetMobileVersion()
        {
            foreach (var element in Elements)
                element.SetMobileVersion();

            foreach (var container in GetAll<Container>())
                container.Height = GetValue<float>("MobileContainerHeight");

            // The row lambdas capture index itself, so each lookup uses its current value.
            var index = 0;
            var row = Get<Container>(s => s.Name.Contains($"Row{index}"));
            while (row != null)
            {
                // index++ reads the old value for the key and then advances: with Row0 and Row1
                // present, Row0 and Row1 get their offsets and the loop ends when no Row2 is
                // found.
                row.YOffset = GetValue<float>($"Row{index++}MobileYOffset");
                row = Get<Container>(s => s.Name.Contains($"Row{index}"));
            }
        }

        public void AnimateIn()
        {
            // Cancelling first clears the in-view flag and stops any animation already running
            // before it restarts.
            CancelAnimation();
            // Elements stay disabled until OnAnimationComplete, so they cannot be pressed
            // mid-animation.
            SetEnabled(false);
            _Animator.Start();
        }

        public void CancelAnimation()
        {
            _InView = false;
            _Animator.Stop();
        }

        public bool IsInView()
        {
            return _InView;
        }

        public void OnAnimationComplete()
        {
            _InView = true;
            SetEnabled(true);
        }

        public void SetEnabled(bool toEnable)
        {
            foreach (var element in Elements)
            {
                // Registration follows the enabled state, so the press sound plays only while
                // elements are enabled.
                if (toEnable)
                    element.RegisterListener(this);
                else element.DeregisterListener(this);

                element.SetEnabled(toEnable);
            }
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // Stores the world origin in the same field the ScaleOrigin getter returns.
            _ScaleOrigin = worldOrigin;
            foreach (var element in Elements)
                element.SetWorldScaleOrigin(worldOrigin);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void OnAnimationStart()
        {
        }

        public void OnProductSelected(string id)
        {
            _StoreElementPressSound?.Play();
        }
    }
}
