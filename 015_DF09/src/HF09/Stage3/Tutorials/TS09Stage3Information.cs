/*
 * Runs the stage 3 tutorial. A data object supplies the localized messages. TS09Stage3DropStatue
 * lets the player practise the drop with its own success tolerance, TS09Stage3Attempts explains
 * the attempt limit, and TS09Reset returns every resettable scene to its start and shows the
 * real-play confirmation. Each state ends itself by setting EndState, either from a timed callback
 * or when a popup is dismissed. Message sequences run as chained TimedCallbacks in a named group,
 * and OnExit cancels that group so no callback fires after the state has left.
 */
using System;
using System.Linq;

using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Animations.Popups;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI.Attempts;

using HeistCore;
using HeistCore.Data.Tutorial;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Popups;
using HeistCore.States;

using HF09.Scenes;
using HF09.Stage3.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using OpenTK;

namespace HF09.Stage3.Tutorials
{
    [ObjectTag("HF09TutorialData3")]
    public class HF09TutorialData3 : TutorialDataObject
    {
        /// <summary>
        /// Each text property reads a key from the tutorial data and passes it through
        /// LanguageManager.
        /// </summary>
        public string TapGreenStatueText => LanguageManager.GetString(GetValue<string>("TapGreenStatue"));
        public string ToLandStatueText => LanguageManager.GetString(GetValue<string>("ToLandStatue"));
        public string YouDamagedStatueText => LanguageManager.GetString(GetValue<string>("DamagedStatue"));
        public string LoseCashInRealPlayText => LanguageManager.GetString(GetValue<string>("LoseCashInRealPlay"));
        public string WellDoneSpotOnText => LanguageManager.GetString(GetValue<string>("WellDoneSpotOn"));
        public string EasyText => LanguageManager.GetString(GetValue<string>("Easy"));

        public string AttemptsText(int attempts)
        {
            // The attempt count is put into the localized template with string.Format.
            return string.Format(LanguageManager.GetString(GetValue<string>("AttemptsText")), attempts);
        }

        public HF09TutorialData3(ParsedPackage package) : base(package)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }

    [UnSkippable]
    public class TS09Reset : TutorialState
    {
        private RealPlayConfirmationPopup _Popup = null;

        public TS09Reset() : base("TS09Reset")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // Every scene that implements IResettable is reset here, so tutorial progress does not
            // carry into real play.
            foreach (var resettable in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                resettable.Reset();
            }

            var scene1 = GetScene<HF09Scene1>();
            scene1.Visible = true;
            // Shows the stage 1 intro again along with the first scene.
            scene1.Get<Stage1.Interfaces.IHF09Intro>().Visible = true;
            GetScene<HF09Scene2>().Visible = false;
            GetScene<HF09Scene3>().Visible = false;

            HeistUI.SetConfiguration("HF09UIConfig-Initial");

            // The state ends only when the player dismisses this popup.
            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
            _Popup.OnDimissed += OnDimissed;
            _Popup.Visible = true;

            _Popup.StartAnimatingIn(true);
        }

        private void OnDimissed(BasePopup obj)
        {
            EndState = true;
        }
    }

    [UnSkippable]
    public class TS09Stage3Attempts : TutorialState
    {
        /// <summary>
        /// Group name for this state's timed callbacks, so that OnExit can cancel them together.
        /// </summary>
        private const string CALLBACKS = "STAGE_3_ATTEMPTS_CALLBACKS";
        private HF09Model _Model = null;

        private HF09TutorialScene _TutorialScene = null;
        private HF09TutorialData3 _TData3 = null;

        private IPointHand _AttemptPointHand = null;
        private NinePatchTextBox _TxtBox = null;

        public TS09Stage3Attempts() : base("TS09Stage3Attempts")
        {
        }


        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF09Model>();

            _TutorialScene = GetScene<HF09TutorialScene>();
            _TData3 = _TutorialScene.Get<HF09TutorialData3>();

            _AttemptPointHand = _TutorialScene.Stage3AttemptsPointHand;
            _TxtBox = _TutorialScene.Stage3TextBox;

            _AttemptPointHand.Visible = true;
            _AttemptPointHand.Start();

            _TxtBox.Visible = true;
            // Shows the stage 3 attempt limit that ParseData took from the server.
            _TxtBox.ChangeText(_TData3.AttemptsText(_Model.Stage3MaxAttempts),
                _TData3.TextChangeTime);

            // Once the text has changed and the reading time has passed, the hand stops, the box
            // is resized and the state ends by itself.
            new TimedCallback(_TData3.TextChangeTime + _TData3.WaitTextTime,
                delegate
                {
                    _AttemptPointHand.Stop();
                    _TxtBox.ChangeSize(Vector2.One, _TData3.TextChangeTime);
                    EndState = true;
                }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancels the callback if the state exits before it fires, so the callback cannot act
            // on the hand or the text box after they are hidden.
            TimedCallbackManager.CancelGroup(CALLBACKS);

            _AttemptPointHand.Visible = false;
            _TxtBox.Visible = false;
        }
    }

    [UnSkippable]
    public class TS09Stage3DropStatue : TutorialState, IStage3HelicopterListener
    {
        private const string CALLBACKS = "STAGE_3_INFO_CALLBACKS";
        private HF09Model _Model = null;

        private HF09TutorialScene _TutorialScene = null;
        private HF09TutorialData3 _TutorialData3 = null;

        private HF09Scene2 _LiftoffScene = null;
        private HF09Scene3 _DropScene = null;

        private IHFUIAttemptsBar _AttemptsBar = null;
        private NinePatchTextBox _TxtBox = null;
        private IPointHand _DropPointHand = null;
        private IPointHand _CashPointHand = null;

        private IStage3Helicopter _Helicopter = null;
        private IStage3Plinth _Plinth = null;

        /// <summary>
        /// Bounds of the helicopter-progress window in which a drop counts as a hit on the plinth.
        /// </summary>
        private float _MinWinProgress = 0;
        private float _MaxWinProgress = 0;

        /// <summary>
        /// Only the first miss triggers the messages about damage and cash loss.
        /// </summary>
        private bool _FailedOnce = false;
        private bool _WinCondition = false;
        /// <summary>
        /// Time since the helicopter last left the win window. It grows on every Update and resets
        /// to zero when the helicopter leaves, which gives a press a short grace period.
        /// </summary>
        private TimeSpan _WinWindowDuration;

        public TS09Stage3DropStatue() : base("TS09Stage3Information")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF09Model>();

            _LiftoffScene = GetScene<HF09Scene2>();
            _DropScene = GetScene<HF09Scene3>();

            //Get the tutorial scenes & objects.
            _TutorialScene = GetScene<HF09TutorialScene>();
            _TutorialScene.Visible = true;
            _TutorialData3 = _TutorialScene.Get<HF09TutorialData3>();

            _TxtBox = _TutorialScene.Stage3TextBox;
            _DropPointHand = _TutorialScene.Get<IPointHand>("HF09Stage3StatuePointHand");
            _CashPointHand = _TutorialScene.Stage3CashPointHand;

            _Helicopter = _DropScene.Helicopter;
            _Plinth = _DropScene.Plinth;

            //Setup the Attempts Meter UI.
            _AttemptsBar = HeistUI.Get<IHFUIAttemptsBar>();

            //Calculate our win condition percentage...
            float attemptBarMin = _Helicopter.AbovePlinthOffset.X -
                                  _Model.Stage3MaxMoveDistance;
            // The bar spans the offset plus or minus the max move distance D, and the window spans
            // the offset plus or minus the tutorial tolerance T. The offset therefore cancels out:
            // min = (D - T) / 2D and max = (D + T) / 2D. With D = 150 and T = 25, the window runs
            // from 125/300 ≈ 0.417 to 175/300 ≈ 0.583, and recomputing the offset below does not
            // change it.
            float attemptBarMax = _Helicopter.AbovePlinthOffset.X +
                                  _Model.Stage3MaxMoveDistance;
            _MinWinProgress = (_Helicopter.AbovePlinthOffset.X -
                               _Model.Stage3TutorialSuccessTolerance -
                               attemptBarMin) / (attemptBarMax - attemptBarMin);
            _MaxWinProgress = (_Helicopter.AbovePlinthOffset.X +
                               _Model.Stage3TutorialSuccessTolerance -
                               attemptBarMin) / (attemptBarMax - attemptBarMin);

            // The helicopter uses the real stage 3 movement settings; only the success tolerance
            // comes from the tutorial value.
            _Helicopter.MoveDelay = _Model.Stage3MoveDelay;
            _Helicopter.MoveSpeed = _Model.Stage3MoveSpeed;
            _Helicopter.MinMoveDistance = _Model.Stage3MinMoveDistance;
            _Helicopter.MaxMoveDistance = _Model.Stage3MaxMoveDistance;

            // Comes from sprite on left side of statue so the plinth will line up
            _Helicopter.AbovePlinthOffset = new Vector2(_DropScene.Plinth.TopPosition.X - _Helicopter.Rope.ParentAnchor.XOffset +
                                          _Helicopter.Rope.Width, _Helicopter.AbovePlinthOffset.Y);

            _Helicopter.RegisterListener(this);
            HeistUI.SetConfiguration("HF09UIConfig-TutorialStage3");
            // The bar starts full. This state never lowers it and never calls the model's miss
            // methods, so misses in the tutorial cost nothing.
            _AttemptsBar.SetAttempts(_Model.Stage3MaxAttempts,
                _Model.Stage3MaxAttempts);

            _LiftoffScene.Visible = false;
            _DropScene.Visible = true;

            _Helicopter.Visible = true;
            _Helicopter.AnimateIn();
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            base.Update(timeSinceUpdate);
            _WinWindowDuration += timeSinceUpdate;
        }

        protected override void OnExit()
        {
            base.OnExit();
            TimedCallbackManager.CancelGroup(CALLBACKS);
            // Resets the plinth after the tutorial drops.
            _Plinth.Reset();

            _CashPointHand.Visible = false;
            _DropPointHand.Visible = false;
            _TxtBox.Visible = false;

            // Stops the helicopter from reporting to this state once the state has ended.
            _Helicopter.DeregisterListener(this);
        }

        public void OnScreen(IStage3Helicopter helicopter)
        {
            // The swing starts as soon as the helicopter arrives, but the helicopter is enabled
            // only after both instruction messages have shown.
            _Helicopter.SetOscillating(true);

            _DropPointHand.Visible = true;
            _DropPointHand.Start();

            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TutorialData3.TapGreenStatueText,
                _TutorialData3.TextChangeTime);

            new TimedCallback(
                    _TutorialData3.TextChangeTime + _TutorialData3.WaitTextTime,
                    delegate
                    {
                        _TxtBox.ChangeText(_TutorialData3.ToLandStatueText,
                            _TutorialData3.TextChangeTime);
                        new TimedCallback(
                                _TutorialData3.TextChangeTime +
                                _TutorialData3.WaitTextTime,
                                delegate
                                {
                                    _TxtBox.ChangeSize(Vector2.Zero,
                                        _TutorialData3.TextChangeTime);
                                    _Helicopter.SetEnabled(true);
                                }, CALLBACKS);
                    }, CALLBACKS);
        }

        public void OnHelicopterMoved(IStage3Helicopter helicopter, float progression)
        {
            // The win flag follows whether progress lies inside the window, and only a change from
            // true to false restarts the grace timer.
            var winCondition = _Helicopter.Progress >= _MinWinProgress &&
                _Helicopter.Progress <= _MaxWinProgress;
            if (_WinCondition && !winCondition)
            {
                _WinWindowDuration = TimeSpan.Zero;
            }
            _WinCondition = winCondition;
            _Helicopter.Rope.Statue.SetGlow(_WinCondition, false);
            _Plinth.SetGlow(_WinCondition, false);
        }

        public void OnPressed(IStage3Helicopter helicopter)
        {
            // A press counts if the helicopter is in the window or left it no more than
            // Stage3WinHangSeconds ago. With a value of 0.1, a press 0.06 s after leaving still
            // succeeds, while one 0.2 s after fails.
            bool success = _WinCondition || _WinWindowDuration <= TimeSpan.FromSeconds(_Model.Stage3WinHangSeconds);
            _DropPointHand.Stop();

            _Helicopter.SetEnabled(false);
            _Helicopter.SetOscillating(false);
            _Helicopter.Rope.Statue.SetGlow(true, !success);
            _Plinth.SetGlow(true, !success);
            _Helicopter.DropStatue(success);

            // Drops any instruction callbacks still pending, so a late one cannot re-enable the
            // helicopter during the drop.
            TimedCallbackManager.CancelGroup(CALLBACKS, true);
            _CashPointHand.Stop();
        }

        public void OnDropAttempt(IStage3Helicopter helicopter, bool success)
        {
            // The highlight is cleared whether or not the drop landed.
            _Helicopter.Rope.Statue.SetGlow(false, false);
            _Plinth.SetGlow(false, false);

            if (success)
            {
                _Plinth.ShowDust();
                return;
            }

            _Helicopter.Rope.Statue.Miss();

            // Later misses only play the miss effect and do not repeat the messages.
            if (_FailedOnce)
            {
                return;
            }
            
            _FailedOnce = true;

            _TxtBox.ChangeText(_TutorialData3.YouDamagedStatueText,
                _TutorialData3.TextChangeTime);

            _CashPointHand.Visible = true;
            _CashPointHand.Start();

            new TimedCallback(
                    _TutorialData3.TextChangeTime + _TutorialData3.WaitTextTime,
                    delegate
                    {
                        _TxtBox.ChangeText(_TutorialData3.LoseCashInRealPlayText,
                            _TutorialData3.TextChangeTime);
                        new TimedCallback(
                                _TutorialData3.TextChangeTime +
                                _TutorialData3.WaitTextTime,
                                delegate
                                {
                                    _TxtBox.ChangeSize(Vector2.Zero,
                                        _TutorialData3.TextChangeTime);
                                    _CashPointHand.Stop();
                                }, CALLBACKS);
                    }, CALLBACKS);
        }

        public void OnDropAttemptComplete(IStage3Helicopter helicopter, bool success)
        {
            if (success)
            {
                return;
            }

            // After a miss the helicopter is enabled and swinging again for another try; after a
            // success nothing is re-enabled.
            _Helicopter.SetEnabled(true);
            _Helicopter.SetOscillating(true);
        }

        public void OnComplete(IStage3Helicopter helicopter)
        {
            _TxtBox.ChangeText(_TutorialData3.WellDoneSpotOnText,
                _TutorialData3.TextChangeTime);

            new TimedCallback(
                    _TutorialData3.TextChangeTime + _TutorialData3.WaitTextTime,
                    delegate
                    {
                        _TxtBox.ChangeText(_TutorialData3.EasyText,
                            _TutorialData3.TextChangeTime);
                        // Holds the last message for a fixed 3 seconds before ending the state.
                        new TimedCallback(TimeSpan.FromSeconds(3),
                                delegate
                                {
                                    EndState = true;
                                }, CALLBACKS);
                    }, CALLBACKS);
        }
    }
}
