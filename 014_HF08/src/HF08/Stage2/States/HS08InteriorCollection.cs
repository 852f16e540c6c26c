/*
 * Runs the timed loot-collection phase in the tram interior. OnEnter wires up the timer, the cash
 * meter and the third scene's collectibles. It applies the model's minimum hitbox size to each
 * collectible, listens to it and activates it, then resumes the timer. Each collected item is
 * priced by the model, added to the cash meter, shown as a floating value and reported back to the
 * model. End runs when no uncollected item remains or when the timer completes. It stops the
 * timer, deactivates every item, stops the background music in the first scene and ends the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage2.Data;
using HF08.Stage2.Interfaces;
using Kraken.Core.Layout;
using RectExtensions = Core.Common.Helper.RectExtensions;
using SceneExtensions = Core.Common.Helper.SceneExtensions;
using OpenTK;
using Kraken;
using Kraken.Core.GameLogic;

namespace HF08.Stage2.States
{
    public class HS08InteriorCollection : HeistState, ITramCollectibleListener, IHFUITimerListener, IHFUITimerCompleteListener
    {
        #region DATA MEMBERS

        private Dictionary<TramHeistData.ValueTier, int> _TierCounts;
        private HF08Scene3 _CollectScene;
        private List<ITramCollectible> _Collectibles;
        private HeistCore.Interfaces.WinDisplay.IValueCreator _ValueCreator;

        private readonly Random _Rnd = new Random(Environment.TickCount);
        private HF08Model _Model;

        private IHFUICashMeter _CashMeter;
        private IHFUITimer _Timer;

        private ISoundEffect _CollectSfx;

        #endregion

        #region ENTER EXIT

        public HS08InteriorCollection() : base(nameof(HS08InteriorCollection))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF08Model>();
            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);
            _CashMeter = GetUIComponent<IHFUICashMeter>();

            _TierCounts = new Dictionary<TramHeistData.ValueTier, int>
            {
                {TramHeistData.ValueTier.LOW, _Model.LowTierSwagItems},
                {TramHeistData.ValueTier.HIGH, _Model.HighTierSwagItems}
            };

            _CollectScene = GetScene<HF08Scene3>();
            _Collectibles = _CollectScene.CollectiblesInPlay;
            _ValueCreator = _CollectScene.ValueCreator;
            _CollectSfx = _CollectScene.CollectSfx;

            foreach (var collectible in _Collectibles)
            {
                collectible.SetMinHitboxSize(new Vector2(_Model.MinHitBoxWidth,
                    _Model.MinHitBoxHeight));
                collectible.RegisterListener(this);
                collectible.Active = true;
            }

            _Timer.Resume();
        }

        #endregion

        #region INTERFACE IMPLEMENTATIONS

        #region ITRAMCOLLECTIBLELISTENER

        public void OnLootCollected(ITramCollectible col)
        {
            // The value is fetched before ItemCollected is reported, so GetNextItemValue sees the
            // model as it was before this item was counted.
            var value = _Model.GetNextItemValue(col.Tier);

            _CashMeter.ChangeCash(value, TimeSpan.FromMilliseconds(50));
            _ValueCreator.Create(
                value,
                col.Position,
                LayoutOrders.GetZValue("HF08WinValue"));
            _CollectSfx.Play();
            _Model.ItemCollected(col.Tier);

            // The state ends only when every item is collected. With five items, the first four
            // collections return here and the fifth calls End. With no collectibles in play, only
            // the timer can end the state.
            if (_Collectibles.Any(c => !c.IsCollected))
                return;

            End();
        }

        #endregion

        #region IHFUITIMERCOMPLEATELISTENER

        void End()
        {
            _Timer.Stop();

            foreach (var col in _Collectibles)
                col.Active = false;

            var scene = GetScene<HF08Scene1>();
            // The background music belongs to the first scene and is found there by name.
            var bkg = SceneExtensions.Get<ISoundEffect>(scene, "HF08BackgroundMusic");
            bkg.Stop();

            EndState = true;
        }

        public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime)
        {
        }

        public void TimeAdded(TimeSpan timeAdded)
        {
        }

        public void TimeExtended(TimeSpan timeExtended)
        {
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            // Running out of time takes the same End path as clearing every item.
            End();
        }

        #endregion

        #endregion

        #region IDISPOSE

        public override void Dispose()
        {
            base.Dispose();

            _Timer.DeregisterListener(this);
            _Collectibles.Clear();
            _TierCounts.Clear();
        }

        #endregion
    }
}
