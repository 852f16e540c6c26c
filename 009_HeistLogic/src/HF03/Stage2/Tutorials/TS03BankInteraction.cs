/*
 * Teaches the swipe: a drag hand repeatedly moves the pickup item from the pickup area to the bag
 * until the player has collected two coins, and it pauses while the player holds loot. The loot
 * collector is limited to a share of TutorialBankSwipes. The step ends through EndTutorial when
 * the coin count equals TutorialBankSwipes or the collector reports all loot collected.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Audio;
using HeistCore;
using HeistCore.Interfaces.Pickups;
using HeistCore.Interfaces.Tutorial.DragHand;
using HeistCore.States;
using HF03.Scenes;
using OpenTK;
using Kraken.Core;

namespace HF03.Stage2.Tutorials
{
    public class TS03BankInteraction : TutorialState, ILootCollectListener, IDragHandListener
    {
        private ILootCollector _LootCollector;
        private IDragHand _DragHand;
        private IPickupable _Pickupable;
        private ISoundEffect _GoldDropSfx;
        /// <summary>
        /// Set once two coins are collected; after that the hand is neither restarted nor used to
        /// move the pickup.
        /// </summary>
        private bool _HandComplete;

        private int _CoinsCollected;
        /// <summary>
        /// True while the player holds loot, so hand callbacks leave the pickup item alone.
        /// </summary>
        private bool _LootHeld;
        private NinePatchTextBox _TextBox;
        private int _LootReqired;


        public TS03BankInteraction() : base("TSBankInteraction")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage2");

            _CoinsCollected = 0;

            var scene = GetScene<HF03Scene2>();
            var tutorialScene = GetScene<HF03TutorialScene>();

            _GoldDropSfx = scene.Get<ISoundEffect>("GoldDropSfx");
            _TextBox = tutorialScene.TextBoxUpper;
            _LootCollector = scene.LootCollector;
            _Pickupable = scene.PickUpItem;
            _DragHand = tutorialScene.BankDragHand;
            _DragHand.StartPosition = scene.PickupArea.HitBox.Center();
            _DragHand.EndPosition = scene.DropArea.HitBox.Center();
            _DragHand.RegisterListener(this);
            _DragHand.Visible = true;
            _DragHand.Start();

            HF03Model heistModel = GetModel<HF03Model>();
            _LootReqired = heistModel.TutorialBankSwipes;
            float neededPercent = heistModel.Stage2TutorialBagPercent / 100f;
            // With the defaults, 5 swipes at 50% gives (int)(5 × 0.5) = (int)2.5 = 2 bag stages;
            // the cast truncates.
            int maxStage = (int)(_LootReqired * neededPercent);
            _LootCollector.MaxStage = maxStage;
            _LootCollector.RegisterListener(this);
            _LootCollector.SetEnabled(true);
        }

        public void LootPickedUp()
        {
            _LootHeld = true;
            if (_HandComplete)
            {
                return;
            }
            // The demonstration stops while the player drags and restarts in LootDropped unless
            // two coins are already in.
            _DragHand.Stop();
        }

        public void LootDropped()
        {
            _LootHeld = false;
            if (_HandComplete)
            {
                return;
            }
            _DragHand.Visible = true;
            _DragHand.Start();
        }

        public void LootCollected(Vector2 mousePosition)
        {
            _LootHeld = false;
            _CoinsCollected++;
            _GoldDropSfx.Play();
            if (_CoinsCollected == 1)
            {
                _TextBox.Visible = true;
                _TextBox.ChangeText("Keep swiping", System.TimeSpan.FromSeconds(0.2));
            }
            // From the second coin on, the hand is no longer restarted.
            _HandComplete = _CoinsCollected >= 2;
            if (!_HandComplete)
            {
                _DragHand.Visible = true;
                _DragHand.Start();
            }
            // Exact equality: this path ends the tutorial only on the collect that brings the
            // count to TutorialBankSwipes.
            if (_LootReqired == _CoinsCollected)
            {
                EndTutorial();
            }
        }

        public void AllLootCollected()
        {
            EndTutorial();
        }

        private void EndTutorial()
        {
            _LootCollector.SetEnabled(false);
            _TextBox.ChangeSize(Vector2.Zero, System.TimeSpan.FromSeconds(0.2));
            _LootHeld = false;
            EndState = true;
        }

        public void HandStarted()
        {
        }

        public void HandStopped()
        {
            if (_LootHeld || _HandComplete)
            {
                return;
            }
            _Pickupable.Visible = false;
        }

        /// <summary>
        /// The hand's movement drags the real pickup item along, making it look as if the coin is
        /// being swiped.
        /// </summary>
        public void HandMoved(Vector2 position)
        {
            if (_LootHeld || _HandComplete)
            {
                return;
            }
            _Pickupable.Visible = true;
            _Pickupable.Position = position;
        }

        public void HandEndReached()
        {
            if (_LootHeld || _HandComplete)
            {
                return;
            }
            _Pickupable.Visible = false;
        }

        /// <summary>
        /// Resets and hides the hand and deregisters both listeners, so this state receives no
        /// further events.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            _TextBox.Visible = false;
            _LootCollector.DeregisterListener(this);
            _DragHand.DeregisterListener(this);
            _DragHand.Reset();
            _DragHand.Visible = false;
        }
    }
}
