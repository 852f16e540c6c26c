namespace HF08.Scenes
{
    using System;
    using System.Linq;
    using Core.Common.Helper;
    using Core.Common.Objects.Tutorials;
    using Core.Interfaces.Core;
    using HeistCore.Interfaces.Tutorial.PointHand;
    using HeistCore.Interfaces.Tutorial.TapHand;
    using Kraken.Core;
    using Kraken.Core.Layout;

    /// <summary>
    /// Custom scene for HF08.
    /// </summary>
    public class HF08TutorialScene : Scene, IResettable
    {
        /// <summary>Gets the text-box that uses lower font.</summary>
        public NinePatchTextBox TextBoxLower { get; private set; }

        /// <summary>Gets the tap hand.</summary>
        public ITapHand TapHand { get; private set; }

        /// <summary>Gets the roaming tap hand.</summary>
        public IRoamingTapHand RoamingTapHand { get; private set; }

        /// <summary>
        /// Gets the Damage point hand.
        /// </summary>
        public IPointHand DamagePointHand { get; private set; }

        /// <summary>
        /// Gets the Cash Meter point hand.
        /// </summary>
        public IPointHand CashMeterPointHand { get; private set; }

        /// <summary>
        /// Gets the Timer point hand.
        /// </summary>
        public IPointHand TimerPointHand { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="HF08TutorialScene" /> class.</summary>
        public HF08TutorialScene()
            : base("HF08TutorialScene", true, false)
        {
            // The text box and the three point hands are found by asset name. The tap hand and the
            // roaming tap hand are found by type alone.
            this.TextBoxLower = this.Get<NinePatchTextBox>("HF08Text");
            this.TapHand = this.Get<ITapHand>();
            this.RoamingTapHand = this.Get<IRoamingTapHand>();
            this.DamagePointHand = this.Get<IPointHand>("HF08PointHand-Damage");
            this.TimerPointHand = this.Get<IPointHand>("HF08PointHand-Timer");
            this.CashMeterPointHand = this.Get<IPointHand>("HF08PointHand-Cash");
        }

        /// <summary>
        /// Updates a GameObject with the specified time passed since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time passed since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        /// <summary>
        /// Only scene objects that implement IResettable are reset here. The hands and the text box
        /// are covered only if they implement it.
        /// </summary>
        public void Reset()
        {
            foreach (var resettable in this.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }
    }
}
