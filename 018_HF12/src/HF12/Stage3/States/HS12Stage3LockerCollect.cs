/*
 * Runs the timed cash-collection phase of stage three. On entry it gathers the scene's
 * collectibles, gives each a minimum hit box from the model, registers as its listener and
 * activates it, then resumes the timer. Each collection asks the model for a cash value, animates
 * the cash meter, spawns a floating value at the item's hit-box centre and plays a sound. The
 * phase ends when the model reports all collections made, which also stops the timer, or when the
 * timer completes. Both paths deactivate every collectible before ending.
 */
using HF12.Scenes;
using HF12.Stage1.Interfaces;
using HeistCore;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using OpenTK;
using System.Collections.Generic;
using System.Linq;

namespace HF12.Stage3.States
{
    public class HS12Stage3LockerCollect : HeistState, ICollectibleListener, IHFUITimerCompleteListener
    {
        private HF12Model _Model;
        private HF12Scene3 _Scene;
        private HF12ValueCreatorScene _ValueScene;
        private IHFUITimer _Timer;
        private IHFUICashMeter _CashMeter;
        private List<ICollectible> _Collectibles;
        private IValueCreator _ValueCreator;
        private ISoundEffect _CollectSfx;

        public HS12Stage3LockerCollect() : base("HS12Stage3LockerCollect")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF12Model>();
            _Scene = GetScene<HF12Scene3>();
            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);
            _CashMeter = GetUIComponent<IHFUICashMeter>();
            // The list is kept so exit deregisters exactly the items registered on entry.
            _Collectibles = _Scene.GetAll<ICollectible>().ToList();
            _CollectSfx = GetScene<HF12Scene3>().Get<ISoundEffect>("HF12Stage3-CollectSfx");
            _ValueScene = GetScene<HF12ValueCreatorScene>();
            _ValueScene.Visible = true;
            _ValueCreator = _ValueScene.Get<IValueCreator>();

            foreach (ICollectible t in _Collectibles)
            {
                t.SetMinHitBox(new Vector2(_Model.MinHitBoxWidth, _Model.MinHitBoxHeight));
                t.RegisterListener(this);
                t.SetActive(true);
            }

            _Timer.Resume();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Timer.DeregisterListener(this);
            foreach (ICollectible collectible in _Collectibles)
            {
                collectible.DeregisterListener(this);
            }
        }

        public void OnCollected(ICollectible collectible)
        {
            // The model supplies both this item's value and the completion check below, so the
            // count of collections is kept in the model.
            long cashValue = _Model.Stage3ItemCollected();
            _CashMeter.ChangeCash(cashValue, System.TimeSpan.FromSeconds(0.3));
            // The Z value comes from the HF12_Values layout order, which places the floating
            // number in that layer.
            _ValueCreator.Create(cashValue, collectible.HitBox.Center(), LayoutOrders.GetZValue("HF12_Values"));
            _CollectSfx.Play();

            if (_Model.Stage3AllCollectionsMade())
            {
                _Timer.Stop();
                End();
            }
        }

        public void TimerCompleted(System.TimeSpan endTime)
        {
            End();
        }

        /// <summary>
        /// Called from both end paths; collectibles stay registered until OnExit but are inactive
        /// from here on.
        /// </summary>
        private void End()
        {
            foreach (ICollectible collectible in _Collectibles)
            {
                collectible.SetActive(false);
            }

            EndState = true;
        }
    }
}
