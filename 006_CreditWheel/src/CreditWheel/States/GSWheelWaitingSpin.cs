/*
 * A game state that prepares the credit wheel and waits for it to finish spinning. On entry it
 * subscribes to the wheel, has the model calculate the target segments and passes them to the
 * wheel. During the spin, each segment change updates the multiplier box. When the wheel
 * completes, the state ends and hands over to GSWheelAnimatingWin.
 */
using Core.Interfaces;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Services;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.Core;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Data.Server.FreeCredit;

namespace CreditWheel.States
{
    public sealed class GSWheelWaitingSpin : BaseState, IWheelListener, ICompletionListener
    {
        private readonly IMediator _Mediator;
        private ICreditWheelModel _WheelModel;
        private ICreditWheelScene _WheelScene;
        private string _AdvanceText;

        public GSWheelWaitingSpin(IMediator mediator) : base("GSWheelWaitingSpin")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _AdvanceText = LanguageManager.GetString("WheelAdvance");

            _WheelScene = _Mediator.GetService<ICreditWheelService>().WheelScene;
            _WheelScene.CreditWheel.RegisterListener(this);
            _WheelModel = _Mediator.GetService<ICreditWheelService>().CurrentModel;
            // Targets must be calculated before TargetSegments is read and passed on.
            _WheelModel.CalculateTargetSegments();
            _WheelScene.CreditWheel.SetTargetSegments(_WheelModel.TargetSegments);
        }

        public void OnComplete()
        {
            EndState = true;
            SetNextGameState(new GSWheelAnimatingWin(_Mediator));
        }

        //IListener
        public void OnSegmentChange(int ringIndex, int segmentIndex)
        {
            // ringIndex and segmentIndex index the model's data, so they must match the layout the
            // wheel was given.
            WheelSegmentData segment = _WheelModel.SegmentData[ringIndex][segmentIndex];
            // An ARROW segment shows the advance text. Any other segment shows its amount, so an
            // Amount of 5 shows as "X5".
            _WheelScene.MultiplierBox.SetValueText(segment.SegmentType == WheelSegmentType.ARROW ? _AdvanceText : string.Format("X{0}", segment.Amount));
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Unsubscribing keeps later spins from calling into a state that has been left.
            _WheelScene.CreditWheel.DeregisterListener(this);
        }
    }
}
