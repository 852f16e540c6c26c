/*
 * Looks up the tutorial's upper and lower text boxes, tap hand, point hand and roaming tap hand
 * once, when the scene is built, and exposes them to tutorial code. Reset passes the reset on to
 * every resettable object in the scene.
 */
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.Information.Hands;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using Kraken.Core.Layout;
using System;
using System.Linq;

namespace HF04.Scenes
{
    public class HF04TutorialScene : Scene, IResettable
    {
        public NinePatchTextBox TextBoxUpper { get; private set; }

        public NinePatchTextBox TextBoxLower { get; private set; }

        public ITapHand TapHand { get; private set; }
        public IPointHand PointHand { get; set; }

        public IRoamingTapHand RoamingTapHand { get; set; }

        public HF04TutorialScene() : base("HF04TutorialScene", true, false)
        {
            TextBoxUpper = GetObjectFromScene<NinePatchTextBox>("HF04TextBoxUpper");
            TextBoxLower = GetObjectFromScene<NinePatchTextBox>("HF04TextBoxLower");

            // The match is on the concrete TapHand class and the name HF04TapHand; First throws if
            // no such object exists, so construction fails.
            TapHand = GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>()
                .OfType<HeistCore.Information.Hands.TapHand>().First(s => s.Name == "HF04TapHand");

            // Takes the first point hand the scene returns and ignores any others; First throws if
            // there is none.
            PointHand = GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>()
                .OfType<IPointHand>().First();

            RoamingTapHand = GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>()
                .OfType<IRoamingTapHand>().First();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #region IResettable

        public void Reset()
        {
            foreach (IResettable resettable in GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }

        #endregion
    }
}
