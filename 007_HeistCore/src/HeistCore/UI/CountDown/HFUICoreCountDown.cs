/*
 * Runs an on-screen countdown that ends in "GO" and then notifies its registered listeners. Start
 * sets the value, shows the text and begins a chain that schedules itself. Each CountDownIncrement
 * pops the number in, plays a tick, decrements the value and arms a 0.6 s timer that calls
 * CountDownIncrement again. Once the value reaches zero, it shows "GO", plays the go sound and
 * arms a timer for CountDownComplete instead. These timers advance only when Update forwards
 * elapsed time to the tweener. Reset cancels the tweener and hides the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.CountDown;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;


namespace HeistCore.UI.CountDown
{
    [ObjectTag("HFUICoreCountDown")]
    public sealed class HFUICoreCountDown : CustomObject, IHFUICountDown
    {
        #region Fields
        private readonly Tweener _Tweener;
        private int _Value;

        private readonly TextPrinter _TextPrinter;

        private readonly ISoundEffect _TickSfx;
        private readonly ISoundEffect _GoSfx;
        #endregion

        #region IHFUICountDown Members
        public bool Active { get; set; }
        #endregion

        public HFUICoreCountDown(ParsedPackage package)
            : base(package)
        {
            _Tweener = new Tweener(false);
            Listeners = new List<IHFUICountDownListener>();

            var anchorValue = GetValue<string>("ParentAnchor");
            if (!string.IsNullOrEmpty(anchorValue))
            {
                ParentAnchor = Anchor.GetAnchorByName(anchorValue);
            }
            else
            {
                ParentAnchor = Anchor.GetAnchorByName("ScreenContainerC");
            }

            Offset = GetValue<Vector2>("Offset");

            _TextPrinter = Get<TextPrinter>();
            _TickSfx = Get<ISoundEffect>("CountDown-TickSfx");
            _GoSfx = Get<ISoundEffect>("CountDown-GoSfx");

            // Every sprite child takes this object's anchor and offset, so all of them sit at the
            // countdown's position.
            foreach (var sprite in GetAll<GameObject>(s => s is Sprite))
            {
                sprite.ParentAnchor = ParentAnchor;
                sprite.Offset = Offset;
            }
        }

        public void Start(int startingValue)
        {
            _Value = startingValue;

            _TextPrinter.Visible = true;
            Visible = true;

            CountDownIncrement();
        }

        private void CountDownIncrement()
        {
            const float animationTime = .6f;
            // Each step starts fully transparent at 5x scale and tweens to 0.8 alpha and 1.2 scale
            // in 0.2 s, within the 0.6 s step.
            _TextPrinter.Alpha = 0;
            _TextPrinter.Scale = 5;
            _Tweener.Tween(_TextPrinter, new { Alpha = .8f, ScaleX = 1.2f, ScaleY = 1.2f }, .2f);

            // Start(3) shows 3, 2 and 1, then "GO", each 0.6 s apart, so listeners hear about 2.4
            // s after Start. Start(0) goes straight to "GO".
            if (_Value != 0)
            {
                _TextPrinter.Text = _Value.ToString();
                _Value--;

                _Tweener.Timer(animationTime).OnComplete(CountDownIncrement);
                _TickSfx.Play();
            }
            else
            {
                _TextPrinter.Text = "GO";

                _Tweener.Timer(animationTime).OnComplete(CountDownComplete);
                _GoSfx.Play();
            }
        }

        private void CountDownComplete()
        {
            _TextPrinter.Visible = false;
            // The loop runs backwards, so the most recently registered listener is called first.
            for (var i = Listeners.ToList().Count - 1; i >= 0; i--)
            {
                Listeners.ToList()[i].CountDownComplete();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _Tweener.Update(timeSinceLastUpdate);
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
        }


        #region Listening
        public List<IHFUICountDownListener> Listeners { get; }

        public void RegisterListener(IHFUICountDownListener listener)
        {
            // Duplicates are ignored, so each listener is notified once per completion.
            if (Listeners.Contains(listener))
            {
                return;
            }

            Listeners.Add(listener);
        }

        public void DeregisterListener(IHFUICountDownListener listener)
        {
            if (!Listeners.Contains(listener))
            {
                return;
            }

            Listeners.Remove(listener);
        }
        #endregion

        public void Reset()
        {
            _Tweener.Cancel();
            Visible = false;
        }
    }
}
