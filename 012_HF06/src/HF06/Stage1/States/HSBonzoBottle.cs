/*
 * Shows the bottle the model currently wants and then waits for that request to be answered. On
 * entry it gets the IBonzo from the scene, registers as its listener and passes it the model's
 * BottleID to display. The first BottleRequired callback ends the state, and exit deregisters the
 * listener.
 */
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bonzo;
using HF06.Stage1.Interfaces.Bottle;
using Core.Common.Helper;

namespace HF06.Stage1.States
{
    public class HSBonzoBottle : HeistState, IBonzoListener
    {
        private IBonzo _Bonzo;

        public HSBonzoBottle() : base("HSBonzoBottle")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            var scene = GetScene<HF06Scene>();
            var model = GetModel<HF06Model>();
            _Bonzo = scene.Get<IBonzo>();
            _Bonzo.RegisterListener(this);
            _Bonzo.ShowBottle(model.BottleID);
        }

        /// <summary>
        /// Ends the state whatever bottle ID is reported; the argument is not compared with the
        /// model's BottleID.
        /// </summary>
        public void BottleRequired(int bottleID)
        {
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Bonzo.DeregisterListener(this);
        }
    }
}
