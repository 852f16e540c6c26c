/*
 * Base class for popup scenes built from a named layout package. Each popup registers itself for
 * input, scales its contents in with an elastic tween, scales them out with a back-in tween, and
 * disposes itself once it has been dismissed. The constructor adds a transparent black fade sprite
 * sized to "ScreenContainer", registers the popup with InputManager and hides the scene.
 * StartAnimatingIn and Dismiss share _Tweener and _Animating; the completion handlers
 * OnStartScaleComplete and OnPopupDismissed re-enable the buttons or tear the popup down.
 * Nine-patch sprites have ScaleLocked cleared while they tween and set again when the tween ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using OpenTK;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Core.Common.Objects.Animations.Popups
{
    public abstract class BasePopup : Scene, IInputListener
    {
        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        /// <summary>
        /// Static, so every popup instance shares one Random and one coin position.
        /// </summary>
        protected static Random DisplayRandom { get; private set; } = new Random();
        protected static Vector2 BankCoinPosition { get; private set; } = new Vector2(500, 900);

        /// <summary>
        /// True from the start of StartAnimatingIn until OnStartScaleComplete, and from Dismiss
        /// until OnPopupDismissed. While it is true, a press outside HitBox does not call Dismiss.
        /// </summary>
        protected bool _Animating = false;

        /// <summary>
        /// ScaleX and ScaleY read and write _Scale instead of the base value. Each setter rebuilds
        /// the vector and keeps the other axis unchanged.
        /// </summary>
        public override float ScaleX
        {
            get { return _Scale.X; }
            set { _Scale = new Vector2(value, ScaleY); }
        }

        public override float ScaleY
        {
            get { return _Scale.Y; }
            set { _Scale = new Vector2(ScaleX, value); }
        }

        protected Vector2 _Scale = new Vector2(1, 1);

        /// <summary>
        /// Only the setter is overridden, and it sets both axes to the same value. Reads fall
        /// through to the base getter.
        /// </summary>
        public override float Scale
        {
            set { _Scale = new Vector2(value, value); }
        }

        /// <summary>
        /// Full-screen black pixel that starts at alpha 0. It is tweened to 0.7 when the intro
        /// fades and back to 0 on dismiss, and GetTransitionObjects leaves it out.
        /// </summary>
        protected readonly Sprite _BgFade;

        public sealed override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Invoked with this popup from OnPopupDismissed and nulled in Dispose. Dismiss appends its
        /// callback with +=, so callbacks from repeated Dismiss calls all run.
        /// </summary>
        public Action<BasePopup> OnDimissed { get; set; }

        protected readonly Tweener _Tweener;
        /// <summary>
        /// Area a press must fall inside to avoid dismissing the popup.
        /// </summary>
        protected abstract Rect HitBox { get; }

        protected abstract List<IScalable> GetTransitionInObjects();
        protected abstract List<IScalable> GetTransitionOutObjects();

        /// <summary>
        /// z becomes TouchPriority, and name selects the loaded layout package used as the scene.
        /// </summary>
        protected BasePopup(int z, string name)
            : base(LayoutIo.GetLoadedPackage(name))
        {
            TouchPriority = z;
            InputEnabled = true;

            // The package must contain "ScreenContainer", because the fade sprite copies its
            // position and size.
            var screenContainer = Container.GetContainerByName("ScreenContainer");

            _BgFade = new Sprite(LayoutOrders.GetZValue("PopupBackgroundFade"),
                TextureManager.GetBlackPixel())
            {
                Position = screenContainer.Position,
                Width = screenContainer.Width,
                Height = screenContainer.Height,
                Visible = true,
                Name = $"{GetType()}-FadeBackground"
            };

            _BgFade.Alpha = 0.0f;

            AddObjectToScene(_BgFade);

            _Tweener = new Tweener();

            // Throws if this instance is already in the listener list, so it is never registered
            // twice.
            if (InputManager.RegisteredInputListeners.Contains(this))
                throw new Exception($"{this} has already been added to the InputManager");

            InputManager.RegisterInputListener(this);

            // The popup stays hidden until the first in-tween begins in StartAnimatingIn.
            Visible = false;
        }

        public sealed override void AddObjectToScene(GameObject gameObject, string refrenceName = null)
        {
            base.AddObjectToScene(gameObject, refrenceName);
        }

        /// <summary>
        /// A second Dispose throws. Because OnPopupDismissed already calls Dispose, disposing a
        /// popup after it has been dismissed also throws. The tweener is stopped before the
        /// listener is unregistered, and unregistering throws if the listener is already gone.
        /// </summary>
        public override void Dispose()
        {
            if (_Disposed)
                throw new Exception(Name + " has already been disposed");

            base.Dispose();

            _Tweener?.Cancel();
            _Tweener?.Dispose();

            if (!InputManager.RegisteredInputListeners.Contains(this))
                throw new Exception($"{this} has already been removed from the InputManager");

            InputManager.UnRegisterInputListener(this);

            OnDimissed = null;
        }

        /// <summary>
        /// Sets shouldConsume and returns true for every press. A press outside HitBox dismisses
        /// the popup only when no intro or dismiss animation is running, so Dismiss is not
        /// re-entered mid-animation.
        /// </summary>
        public virtual bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;

            if (!HitBox.Contains(position) && !_Animating)
                Dismiss();
            return true;
        }

        public virtual void CancelPress(object data = null)
        {

        }

        public virtual bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return true;
        }

        public virtual void OnMouseRelease(int id, Vector2 position, object data = null)
        {

        }

        protected virtual void OnClose(ClickableObject button)
        {
            Dismiss();
        }

        /// <summary>
        /// Returns true for every position, so the popup reports a hit anywhere on screen.
        /// </summary>
        public virtual bool PerformHitTest(Vector2 position)
        {
            return true;
        }

        protected virtual void TriggerOpenEvent()
        {
        }

        /// <summary>
        /// Both the in and out origins default to the position of the "ScreenContainerC" anchor.
        /// </summary>
        protected virtual Vector2 GetTransitionInScaleOrigin()
        {
            return Anchor.GetAnchorByName("ScreenContainerC").Position;
        }

        protected virtual Vector2 GetTransitionOutScaleOrigin()
        {
            return Anchor.GetAnchorByName("ScreenContainerC").Position;
        }

        public virtual void StartAnimatingIn(bool fadeBg, Action onComplete = null)
        {
            // Pending input is cleared and the origin is applied before any object is set to scale
            // 0.
            InputManager.ClearInput();

            TriggerOpenEvent();

            SetTransitionInScaleOrigin(GetTransitionInScaleOrigin());

            EnableButtons(false);
            _Animating = true;

            _Scale = Vector2.Zero;

            // The intro finishes only after two signals: completion of the last in-tween, or the
            // direct call when there are no in-objects, and the callback from PlayIntroAnimations.
            // With the default PlayIntroAnimations and three in-objects, the count becomes 1 at
            // once and 2 when the last tween ends.
            var introsComplete = 0;

            void OnIntroComplete()
            {
                introsComplete++;

                if (introsComplete != 2)
                    return;

                _Scale = new Vector2(1, 1);

                OnStartScaleComplete();

                onComplete?.Invoke();
            }

            var inObjects = GetTransitionInObjects();
            SetNinePatchScaleLock(inObjects, false);

            // Only the last tween gets OnComplete and OnBegin. All in-tweens share a duration of 1
            // and a delay of 0, so they finish together, and Visible turns true when that tween
            // starts.
            Tween tween = null;

            foreach (var obj in inObjects)
            {
                obj.Scale = 0;

                tween = _Tweener.Tween(obj,
                    new {Scale = 1f, ScaleY = 1f},
                    1, 0).Ease(Ease.ElasticOut);
            }

            // With no in-objects the popup shows at once and the first signal is counted
            // synchronously.
            if (tween == null)
            {
                Visible = true;
                OnIntroComplete();
            }
            else
                tween.OnComplete(OnIntroComplete)
                .OnBegin(() => Visible = true);

            PlayIntroAnimations(OnIntroComplete);

            if (fadeBg)
            {
                // The fade runs for 0.2s beside the scale tweens and does not count toward
                // introsComplete.
                _Tweener.Tween(_BgFade, new {Alpha = 0.7f}, 0.2f, 0);
            }
        }

        /// <summary>
        /// Relocks the nine-patch scales, ends the animating state and re-enables buttons.
        /// </summary>
        public virtual void OnStartScaleComplete()
        {
            SetNinePatchScaleLock(GetTransitionInObjects(), true);
            _Animating = false;
            EnableButtons(true);
        }

        /// <summary>
        /// Shows obj, frees the scale lock on any nine-patch sprites, optionally moves their origin
        /// to the sprite centre, then scales from 0 to objParams after delay with an elastic ease.
        /// The locks are restored on completion.
        /// </summary>
        protected void PopIn(IScalable obj, float delay = .6f, float time = 1.0f, Action onComplete = null,
            bool setOrigin = true, object objParams = null)
        {
            if (obj is IVisible visible)
                visible.Visible = true;
            if (obj is NinePatchSprite rectangleSprite)
                rectangleSprite.ScaleLocked = false;

            if (obj is Button sizableButton)
                SetNinePatchScaleLock(sizableButton.AllButtonSprites.Where(s => s != null).OfType<NinePatchSprite>(),
                    false);

            // Cases are matched in order. A ClickableObject is handled only if it has a Sprite,
            // and other types keep their current origin.
            if (setOrigin)
            {
                switch (obj)
                {
                    case Sprite sprite:
                        SetCenterScaleOrigin(sprite);
                        break;
                    case Button button:
                        foreach (var sprite in button.AllButtonSprites.Where(s => s != null))
                            SetCenterScaleOrigin(sprite);
                        break;
                    case ClickableObject clickableObject when clickableObject.Sprite != null:
                        SetCenterScaleOrigin(clickableObject.Sprite);
                        break;
                }
            }

            obj.Scale = 0f;
            
            // When no target is given, the object scales to 1 on both axes.
            if (objParams == null)
                objParams = new {Scale = 1.0f, ScaleY = 1};

            _Tweener.Tween(obj,
                    objParams,
                time, delay)
                .OnComplete(() =>
                {
                    switch (obj)
                    {
                        case NinePatchSprite rectangleSprite:
                            rectangleSprite.ScaleLocked = true;
                            break;
                        case Button sizableButton:
                            SetNinePatchScaleLock(sizableButton.AllButtonSprites.Where(s => s != null)
                                .OfType<NinePatchSprite>(), true);
                            break;
                    }

                    onComplete?.Invoke();
                })
                .Ease(Ease.ElasticOut);
        }

        /// <summary>
        /// Finds the sprite's centre from its alignment: an aligned edge shifts the offset by the
        /// full size on that axis, and centred axes add nothing. Example: a LEFT, TOP sprite of
        /// size (100,40) at (10,20) gives offset (100,40), and half of that puts the origin at
        /// (60,40).
        /// </summary>
        protected void SetCenterScaleOrigin(Sprite sprite)
        {
            var offset = new Vector2(0, 0);

            switch (sprite.VerticalAlign)
            {
                case Sprite.VerticalAlignment.TOP:
                    offset = new Vector2(offset.X, sprite.Size.Y);
                    break;
                case Sprite.VerticalAlignment.BOTTOM:
                    offset = new Vector2(offset.X, -sprite.Size.Y);
                    break;
            }

            switch (sprite.HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.LEFT:
                    offset = new Vector2(sprite.Size.X, offset.Y);
                    break;
                case Sprite.HorizontalAlignment.RIGHT:
                    offset = new Vector2(-sprite.Size.X, offset.Y);
                    break;
            }

            SetWorldScaleOrigin(sprite.Position + offset / 2.0f, sprite);
        }

        public virtual void Dismiss(Action<BasePopup> onComplete = null)
        {
            // Cancelling first stops any running intro tweens, so their completion handlers do not
            // re-enable buttons mid-dismiss.
            _Tweener?.Cancel();

            EnableButtons(false);

            OnDimissed += onComplete;

            _Animating = true;

            Tween tween = null;

            // Each out-object is reset to scale 1 and shrunk to 0 over 0.35s with BackIn. Only the
            // last tween triggers OnPopupDismissed.
            foreach (var obj in GetTransitionOutObjects())
            {
                obj.Scale = 1;

                if (obj is NinePatchSprite ninePatchSprite)
                    ninePatchSprite.ScaleLocked = false;
                else if (obj is Button button)
                    SetNinePatchScaleLock(
                        button.AllButtonSprites.Where(ns => ns != null).OfType<NinePatchSprite>(), false);

                tween = _Tweener.Tween(obj, new {Scale = 0.0f, ScaleY = 0.0f}, .35f, 0.0f)
                    .Ease(Ease.BackIn);
            }

            tween?.OnComplete(OnPopupDismissed);

            SetTransitionOutScaleOrigin(GetTransitionOutScaleOrigin());

            // The fade is tweened back only if it was shown.
            if (_BgFade.Alpha > 0)
                _Tweener.Tween(_BgFade, new {Alpha = 0.0f}, .2f, 0.0f);
        }

        /// <summary>
        /// OnDimissed is invoked before Dispose clears it, and Dispose runs last because it
        /// unregisters input and disposes the tweener.
        /// </summary>
        protected virtual void OnPopupDismissed()
        {
            PopupController.Instance.Remove(this);
            SetNinePatchScaleLock(GetTransitionOutObjects(), true);
            _Animating = false;
            OnDimissed?.Invoke(this);
            TriggerClosedEvent();
            Dispose();
        }

        protected virtual void TriggerClosedEvent()
        {
        }

        /// <summary>
        /// Looks up the sprite by its scene reference name, then applies the origin.
        /// </summary>
        protected void SetSpriteScaleOrigin(string referenceName, Vector2 origin)
        {
            SetSpriteScaleOrigin(GetObjectFromScene<Sprite>(referenceName), origin);
        }

        /// <summary>
        /// The origin is stored relative to the sprite position. A world origin of (300,200) on a
        /// sprite at (250,180) gives (50,20).
        /// </summary>
        protected void SetSpriteScaleOrigin(Sprite sprite, Vector2 origin)
        {
            sprite.ScaleOrigin = origin - sprite.Position;
        }

        /// <summary>
        /// The printer position is shifted back by the alignment offset before the origin is made
        /// relative to it. Example: a CENTER printer of width 200 at x=400 gives a left edge at
        /// 300, so a world origin at x=350 becomes 50. LEFT and TOP leave the offset at zero.
        /// </summary>
        protected void SetTextPrinterScaleOrigin(TextPrinter printer, Vector2 origin)
        {
            var alignmentOffset = Vector2.Zero;

            switch (printer.HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.CENTER:
                    alignmentOffset.X = printer.Width / 2;
                    break;
                case Sprite.HorizontalAlignment.RIGHT:
                    alignmentOffset.X = printer.Width;
                    break;
            }

            switch (printer.VerticalAlign)
            {
                case Sprite.VerticalAlignment.CENTER:
                    alignmentOffset.Y = printer.Height / 2;
                    break;
                case Sprite.VerticalAlignment.BOTTOM:
                    alignmentOffset.Y = printer.Height;
                    break;
            }

            printer.ScaleOrigin = origin - (printer.Position - alignmentOffset);
        }

        /// <summary>
        /// For each scalable, collects the non-null nine-patch sprites of a Button, or the sprite
        /// itself, and sets their lock. Other types are left untouched.
        /// </summary>
        protected void SetNinePatchScaleLock(IEnumerable<IScalable> scalables, bool scaleLocked)
        {
            foreach (var scalable in scalables)
            {
                var scaleables = new List<NinePatchSprite>();

                if (scalable is Button button)
                    scaleables.AddRange(button.AllButtonSprites.Where(s => s != null).OfType<NinePatchSprite>());
                else if (scalable is NinePatchSprite sprite)
                    scaleables.Add(sprite);

                foreach (var ninePatchSprite in scaleables)
                {
                    ninePatchSprite.ScaleLocked = scaleLocked;
                }
            }
        }

        /// <summary>
        /// Starts with the popup itself, then adds scene objects other than containers, anchors and
        /// the fade. A ScrollableList is replaced by the dependents of its containers. Buttons
        /// inside a list are kept even when includeButtons is false, because the list branch runs
        /// before the button filter.
        /// </summary>
        protected List<IScalable> GetTransitionObjects(bool includeButtons)
        {
            var objects = new List<IScalable>() {this};

            foreach (var obj in GetObjectsFromScene<GameObject>()
                .Where(obj => !(obj is Container) && !(obj is Anchor) && !obj.Equals(_BgFade)))
            {
                if (obj is ScrollableList list)
                {
                    foreach (var container in list.Containers)
                    {
                        foreach (var objListObject in container.GetAllDependents<GameObject>()
                            .Where(child => !(child is Container) && !(child is Anchor) && !child.Equals(_BgFade)))
                        {
                            AddTransitionObj(objListObject);
                        }
                    }

                    continue;
                }

                if (!includeButtons && obj is Button)
                    continue;

                AddTransitionObj(obj);
            }

            // Drops objects that are not IScalable and objects already in the list, so each
            // appears once.
            void AddTransitionObj(GameObject obj)
            {
                if (!(obj is IScalable scalable) || objects.Contains(scalable))
                    return;

                objects.Add(scalable);
            }

            return objects;
        }

        /// <summary>
        /// The default calls onComplete synchronously as the second intro signal. An override must
        /// call it once, or the intro never re-enables buttons.
        /// </summary>
        protected virtual void PlayIntroAnimations(Action onComplete)
        {
            onComplete();
        }

        #region Scale Origins

        /// <summary>
        /// Scrollable lists and buttons recurse into their children or sprites, and a text printer
        /// also has ContainerLocked cleared. NinePatchSprite is matched before Sprite, and objects
        /// that match no case keep their origin.
        /// </summary>
        protected void SetWorldScaleOrigin(Vector2 worldPosition, GameObject scaleObject)
        {
            switch (scaleObject)
            {
                case ScrollableList list:
                    foreach (var container in list.Containers)
                    {
                        foreach (var gameObject in container.GetAllDependents<GameObject>())
                            SetWorldScaleOrigin(worldPosition, gameObject);
                    }

                    return;
                case TextPrinter textPrinter:
                    textPrinter.SetWorldScaleOrigin(worldPosition);
                    textPrinter.ContainerLocked = false;
                    return;
                case NinePatchSprite nineSprite:
                    nineSprite.UpdateOffset(worldPosition);
                    nineSprite.SetWorldScaleOrigin(worldPosition);
                    return;
                case Sprite spriteObj:
                    spriteObj.UpdateOffset(worldPosition);
                    spriteObj.SetWorldScaleOrigin(worldPosition);
                    return;
                case Button button:
                    foreach (var buttonSprite in button.AllButtonSprites.Where(bs => bs != null))
                        SetWorldScaleOrigin(worldPosition, buttonSprite);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Only GameObjects in the transition list get the origin, so the popup itself is skipped
        /// unless it is a GameObject.
        /// </summary>
        protected virtual void SetTransitionInScaleOrigin(Vector2 origin)
        {
            foreach (var obj in GetTransitionInObjects().OfType<GameObject>())
                SetWorldScaleOrigin(origin, obj);
        }

        protected virtual void SetTransitionOutScaleOrigin(Vector2 origin)
        {
            foreach (var obj in GetTransitionOutObjects().OfType<GameObject>())
                SetWorldScaleOrigin(origin, obj);
        }

        #endregion Scale Origins
    }
}
