/*
 * Loads the plunger tutorial scene. The constructor picks out its upper and lower text boxes by
 * name and its tap, point and drag hands by interface. Reset hides and resets everything.
 */
using System;
using System.Linq;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Tutorial.DragHand;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using Kraken.Core.Layout;

using Kraken.Core.GameLogic;

namespace HF03.Scenes
{
    public class HF03TutorialScene : Scene, IResettable
    {
        public NinePatchTextBox TextBoxUpper { get; private set; }
        public NinePatchTextBox TextBoxLower { get; private set; }
        public ITapHand PlungerTapHand { get; private set; }
        public IDragHand BankDragHand { get; private set; }
        /// <summary>
        /// Unlike the other hands, this one has a public setter, so outside code can replace it
        /// after construction.
        /// </summary>
        public IPointHand PointHand { get; set; }

        public HF03TutorialScene() : base("HF03PlungerTutorial")
        {
            // The name must match exactly. If either box is missing, First throws while the scene
            // is being built.
            TextBoxUpper = GetObjectsFromScene<NinePatchTextBox>().First(t => t.Name.Equals("PlungeInformationUpper"));
            TextBoxLower = GetObjectsFromScene<NinePatchTextBox>().First(t => t.Name.Equals("PlungeInformationLower"));
            // For each hand type only the first matching object is kept, and a missing hand makes
            // construction fail.
            PlungerTapHand = GetObjectsFromScene<GameObject>().OfType<ITapHand>().First();
            PointHand = GetObjectsFromScene<GameObject>().OfType<IPointHand>().First();
            BankDragHand = GetObjectsFromScene<GameObject>().OfType<IDragHand>().First();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void Reset()
        {
            // Each object is hidden before its own Reset runs, so a Reset that shows the object
            // wins. The whole scene is then hidden as well.
            foreach (var obj in Objects)
            {
                obj.Visible = false;
                (obj as IResettable)?.Reset();
            }
            this.Visible = false;
        }
    }
}
