/*
 * Runs the timed collect round. OnEnter gathers every ICollectible in scene 1, enforces the
 * model's minimum hitbox, subscribes to each collectible, activates it and starts the UI timer.
 * Each collection asks the model for the running total, animates the cash meter and spawns a value
 * popup. The round ends through End when the model reports that all collections are made, or when
 * the timer completes, which also flags Stage1TimeExpired. OnExit removes every subscription and
 * deactivates the collectibles.
 */
#region

using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HF12.Scenes;
using HF12.Stage1.Interfaces;
using HF12.Stage1.Objects;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using OpenTK;
using Kraken.Core.Layout;
using Core.Interfaces.Core.Audio;
using System;

#endregion

namespace HF12.Stage1.States
{
    public class HS12Stage1OfficeCollect : HeistState, ICollectibleListener, IHFUITimerCompleteListener
    {
        private HF12Scene1 _Scene;
        private HF12ValueCreatorScene _ValueScene;
        private HF12Model _Model;
        private IHFUITimer _Timer;
        private IHFUICashMeter _CashMeter;
        private ICollectible[] _Collectibles;
        private IValueCreator _ValueCreator;
        private ISoundEffect _CollectSfx;

        public HS12Stage1OfficeCollect()
            : base(nameof(HS12Stage1OfficeCollect))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene = GetScene<HF12Scene1>();
            _Model = GetModel<HF12Model>();
            _Timer = GetUIComponent<IHFUITimer>();
            _CashMeter = GetUIComponent<IHFUICashMeter>();
            // This is a snapshot taken on entry. OnExit deregisters exactly these instances.
            _Collectibles = _Scene.GetAll<ICollectible>().ToArray();

            _ValueScene = GetScene<HF12ValueCreatorScene>();
            _ValueScene.Visible = true;
            _ValueCreator = _ValueScene.Get<IValueCreator>();
            _CollectSfx = _Scene.Get<ISoundEffect>("HF12Stage1-CollectSfx");

            foreach (var collectible in _Collectibles)
            {
                // Small hitboxes are grown to at least MinHitBoxWidth by MinHitBoxHeight. Larger
                // ones are left as they are.
                collectible.SetMinHitBox(new Vector2(_Model.MinHitBoxWidth, _Model.MinHitBoxHeight));
                collectible.RegisterListener(this);
                collectible.SetActive(true);
            }

            _Timer.RegisterListener(this);
            _Timer.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Timer.DeregisterListener(this);

            foreach (var collectible in _Collectibles)
            {
                collectible.DeregisterListener(this);
                collectible.SetActive(false);
            }
        }

        public void OnCollected(ICollectible collectible)
        {
            // The model returns the new accumulated sum. That sum drives both the meter and the
            // popup value.
            var sum = _Model.Stage1ItemCollected();
            _CashMeter.ChangeCash(sum, TimeSpan.FromSeconds(0.3));

            // The popup appears at the centre of the tapped item's global hitbox, at the layout's
            // "HF12_Values" depth.
            _ValueCreator.Create(sum,
                collectible.HitBox.Center(), LayoutOrders.GetZValue("HF12_Values"));

            // The end check comes before the sound, so the last item still plays the collect
            // sound.
            if (_Model.Stage1AllCollectionsMade())
            {
                End();
            }

            _CollectSfx.Play();
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            // The model is flagged so later logic can tell a timeout from a full collection.
            _Model.Stage1TimeExpired = true;
            End();
        }

        private void End()
        {
            // Pausing freezes the timer at its current value as the state finishes. Both end paths
            // route through here.
            _Timer.Pause();
            EndState = true;
        }
    }
}
