/*
 * Returns all three HF11 scenes to their starting state, leaves only the first stage visible, and
 * ends as soon as it is entered.
 */
using Core.Interfaces.Core;
using HeistCore.Interfaces;
using HeistCore.States;

namespace HF11.Stage2.Tutorial
{
    public class TS11ResetAll : TutorialState
    {
        public TS11ResetAll() : base(nameof(TS11ResetAll))
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();

            var stage1 = GetScene<Scenes.HF11Scene1>();
            ((IResettable)stage1).Reset();
            stage1.Visible = true;

            var stage2 = GetScene<Scenes.HF11Scene2>();
            ((IResettable)stage2).Reset();
            stage2.Visible = false;

            var tutorial = GetScene<Scenes.HF11TutorialScene>();
            ((IResettable)tutorial).Reset();
            tutorial.Visible = false;

            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
        }
    }
}
