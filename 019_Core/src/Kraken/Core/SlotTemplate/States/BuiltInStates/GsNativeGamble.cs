/*
 * Pie gamble state that mirrors each gamble action as a template event. Every override runs the
 * base behaviour first, then raises an event carrying the relevant amount from the gamble scene.
 * Exit and collect send the final gamble amount, save sends the save amount, and a gamble sends
 * the current stake. A finished spin sends either the winnings or, on a loss, no payload.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.Gambles;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.States.BuiltInStates
{
    public abstract class GsNativeGamble : PieGambleState
    {
        #region Properties

        public bool GambleComplete { get; set; }

        #endregion

        protected GsNativeGamble(string name, TimeSpan timoutAfter, ButtonType type = ButtonType.RELEASE) : base(name, timoutAfter, type)
        {
        }

        protected override void OnExit()
        {
            base.OnExit();
            // The amount is read after base OnExit has run, so listeners get the scene's value
            // after exit handling.
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnExitGamble, _Scene.GetFinalGambleAmount());
        }

        public override void OnCollect(ClickableObject obj)
        {
            base.OnCollect(obj);
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnGambleCollect, _Scene.GetFinalGambleAmount());
        }

        public override void OnSave(ClickableObject button)
        {
            base.OnSave(button);
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnGambleSave, _Scene.GetSaveAmount());
        }

        public override void OnSpinComplete(bool wasWin, Currency totalGambleWinnings)
        {
            base.OnSpinComplete(wasWin, totalGambleWinnings);
            if (wasWin)
            {
                EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnGambleSuccess, totalGambleWinnings);
            }
            else
            {
                EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnGambleLose, null);
            }
        }

        public override void OnGamble(ClickableObject button)
        {
            base.OnGamble(button);
            EventsService.TriggerEvent(DefinedTemplateEvents.GambleEvents.OnPerformGamble, _Scene.GetCurrentStake());
        }
    }
}
