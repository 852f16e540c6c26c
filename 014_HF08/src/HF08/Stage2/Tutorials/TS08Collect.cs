/*
 * Tutorial step where the player taps loot in the interior scene until the model's
 * TutorialCollects count is reached. On entry it gives every collectible the model's minimum
 * hitbox and registers itself as their listener, then a hand hops between random uncollected items
 * as a hint. The first collection stops that hint loop; reaching the target deactivates the loot,
 * shows a closing caption and ends the state two seconds later. All timers share one callback
 * group so they can be cancelled together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Objects.Tutorials;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist;
using Core.Interfaces.Interaction;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF08.Stage2.Interfaces;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace HF08.Stage2.Tutorials
{
    public class TS08Collect : TutorialState, ITramCollectibleListener
    {
        /// <summary>
        /// Group name for every timed callback started here, so one CancelGroup call stops both the
        /// hint loop and the closing delay.
        /// </summary>
        private const string CALLBACKS = "Tram_Collect_Callbacks";
        private HF08Model _Model;
        private Scenes.HF08TutorialScene _TutorialScene;
        private Scenes.HF08Scene3 _Scene;
        private ISoundEffect _CollectSfx;
        private List<ITramCollectible> _Collectibles;
        private ITapHand _Hand;
        private readonly Tweener _Tweener = new Tweener(useObjectManager: true);
        private NinePatchTextBox _TxtBox;
        private int _CollectionsMade;
        private readonly Random _Rnd = new Random(Environment.TickCount);

        private const float TAP_DURATION_SECONDS = 0.5f;

        public TS08Collect() : base("TS08Collect")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = this.GetScene<Scenes.HF08TutorialScene>();
            _Scene = this.GetScene<Scenes.HF08Scene3>();
            _Model = this.GetModel<HF08Model>();

            _TxtBox = _TutorialScene.TextBoxLower;

            _Collectibles = _Scene.CollectiblesInPlay;
            _CollectSfx = _Scene.CollectSfx;

            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Tap to grab the loot", TimeSpan.FromSeconds(0.2));

            _Hand = _TutorialScene.TapHand;
            _Hand.Position = GetRandomLootPosition();
            _Hand.Visible = true;
            _Hand.Start();

            // Starts the hint loop: after 0.5 seconds MoveToNextLoot waits another 0.5 seconds,
            // tweens the hand over 0.2 seconds, and the tween's completion schedules the next hop,
            // so hops repeat every 0.7 seconds until cancelled.
            new TimedCallback(TimeSpan.FromSeconds(TAP_DURATION_SECONDS), MoveToNextLoot, CALLBACKS);

            foreach (var coll in _Collectibles)
            {
                // Hitboxes grow to at least MinHitBoxWidth by MinHitBoxHeight, 80 by 80 pixels by
                // default.
                coll.SetMinHitboxSize(new Vector2(_Model.MinHitBoxWidth, _Model.MinHitBoxHeight));

                coll.RegisterListener(this);
                coll.Active = true;
            }
        }
        
        private void MoveToNextLoot()
        {
            new TimedCallback(TimeSpan.FromSeconds(TAP_DURATION_SECONDS), () =>
            {
                var newLootPosition = GetRandomLootPosition();
                _Tweener.Tween(_Hand, new { Position = newLootPosition }, 0.2f, 0, true).OnComplete(MoveToNextLoot);
            }, CALLBACKS);
        }

        private Vector2 GetRandomLootPosition()
        {
            // Needs at least one uncollected item; with none left the list is empty and indexing
            // it throws.
            var unCollectedCollectibles = _Collectibles.Where(s => !s.IsCollected).ToList();

            var collectible = unCollectedCollectibles[_Rnd.Next(0, unCollectedCollectibles.Count)];

            // Aims at the hitbox centre, e.g. a box at X 100 with width 80 gives 140.
            return new Vector2(collectible.HitBox.X + collectible.HitBox.Width/2, collectible.HitBox.Y + collectible.HitBox.Height/2);
        }

        public void OnLootCollected(ITramCollectible col)
        {
            _CollectionsMade++;
            _CollectSfx.Play();
            
            // Only the first tap stops the hint hand and changes the caption; later taps just
            // count and play the sound.
            if (_CollectionsMade == 1)
            {
                TimedCallbackManager.CancelGroup(CALLBACKS);
                _Tweener.Cancel();
                _Hand.Stop();

                _TxtBox.ChangeText("Keep grabbing the loot!", TimeSpan.FromSeconds(0.2));
            }

            // With the default of 10, the tenth tap completes the step.
            if (_CollectionsMade >= _Model.TutorialCollects)
                Complete();
        }

        private void Complete()
        {
            foreach (var coll in _Collectibles)
                coll.Active = false;

            _TxtBox.Visible = true;

            _TxtBox.ChangeText("Easy!", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(2), () =>
                {
                    _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
                    {
                        EndState = true;
                    });
                }, CALLBACKS);
            });
        }


        protected override void OnExit()
        {
            base.OnExit();
            _Hand.Stop();
            _Hand.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TxtBox.Visible = false;

            // Deregistering keeps these shared collectibles from calling back into this step after
            // it has ended.
            foreach (var coll in _Collectibles)
            {
                coll.DeregisterListener(this);
                coll.Active = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Tweener.TargetCancel(this);
            _Tweener.Dispose();
        }
    }
}
