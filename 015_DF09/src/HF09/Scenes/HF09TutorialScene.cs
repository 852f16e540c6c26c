/*
 * Tutorial overlay scene that looks up, once at construction, the third-stage text box and the two
 * pointing hands aimed at the attempts and cash displays, and exposes them as read-only properties
 * for tutorial states to drive.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using Kraken.Core.Layout;

namespace HF09.Scenes
{
    public class HF09TutorialScene : Scene
    {
        public NinePatchTextBox Stage3TextBox { get; }
        public IPointHand Stage3AttemptsPointHand { get; }
        public IPointHand Stage3CashPointHand { get; }

        public HF09TutorialScene() : base("HF09TutorialScene")
        {
            Stage3TextBox = this.Get<NinePatchTextBox>("HF09Stage3Text");
            Stage3AttemptsPointHand = this.Get<IPointHand>("HF09PointHandStage3-Attempts");
            Stage3CashPointHand = this.Get<IPointHand>("HF09PointHandStage3-Cash");
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate)
        { }
    }
}
