#region

using System;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.States;

#endregion

namespace HF12.Stage1.States
{
    /// <summary>
    /// Valuations for the real play start. Sets the cash meter and timer.
    /// </summary>
    public class HF12RealPlayStart : HeistState
    {
        public HF12RealPlayStart()
            : base("HF12Intro")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            var model = GetModel<HF12Model>();

            // The meter starts at zero, with model.MaxWin passed as the second value.
            GetUIComponent<IHFUICashMeter>().SetCash(0, model.MaxWin);
            // model.Timer is read as a number of seconds.
            GetUIComponent<IHFUITimer>().SetTotalTime(TimeSpan.FromSeconds(model.Timer));

            // Ends on entry, so this state only sets up the UI and hands on.
            EndState = true;
        }
    }
}
