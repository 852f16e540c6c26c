/*
 * First tutorial step, which cannot be skipped. It shows the grab-loot text and makes the player
 * collect CollectionsCount items. A tap hand starts on a random uncollected item. Then it
 * repeatedly waits TapHandTappingDuration seconds and tweens to another random uncollected item,
 * with each finished tween scheduling the next move. The state listens to every collectible. The
 * first collection stops the hand, and reaching the target count deactivates all items and ends
 * the state. OnExit cancels the tween and callbacks and deregisters.
 */
#region

using System;
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Interaction;
using HF12.Scenes;
using HF12.Stage1.Interfaces;
using HF12.Stage1.States;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;
using Core.Interfaces.Core.Audio;

#endregion

namespace HF12.Stage1.Tutorials
{
    [UnSkippable]
    public class TS12Stage1Collect : TutorialState, ICollectibleListener
    {
        private const string CALLBACKS = "TS12Collect_Callbacks";
        private HF12Model _Model;
        private HF12TutorialData1 _TData;
        private HF12TutorialScene _TutorialScene;
        private HF12Scene1 _Scene;
        private ITapHand _Hand;

        private ITextBox _TxtBox;
        private ICollectible[] _Collectibles;

        private int _CollectionsMade;
        private readonly Kraken.Core.Graphics.Glide.Tweener _Tweener = new Kraken.Core.Graphics.Glide.Tweener();
        /// <summary>
        /// Seeding from the tick count gives the hand a different route each run.
        /// </summary>
        private readonly Random _Rnd = new Random(Environment.TickCount);
        private ISoundEffect _CollectSfx;

        public TS12Stage1Collect()
            : base("TS12Collect")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // The UI is switched to the tutorial layout for stage 1 before any element is shown.
            HeistUI.SetConfiguration("HF12UIConfig-TutorialStage1");

            _Model = GetModel<HF12Model>();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _Scene = GetScene<HF12Scene1>();
            _TData = _TutorialScene.Get<HF12TutorialData1>();

            _Hand = _TutorialScene.Get<ITapHand>("HF12-Stage1-TapHand");
            _TxtBox = _TutorialScene.Get<ITextBox>("HF12-Stage1-Text");

            _Collectibles = _Scene.GetAll<ICollectible>().ToArray();


            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.GrabLootText, _TData.TextChangeTime);

            _CollectSfx = _Scene.Get<ISoundEffect>("HF12Stage1-CollectSfx");

            // The hand is placed on an item at once; MoveToNextLoot then keeps it moving.
            _Hand.Position = GetRandomLootPosition();
            _Hand.Visible = true;
            _Hand.Start();
            MoveToNextLoot();

            foreach (var collectible in _Collectibles)
            {
                collectible.RegisterListener(this);
                collectible.SetActive(true);
            }
        }

        private void MoveToNextLoot()
        {
            // This makes a self-repeating loop. The callback starts a tween, and the tween's
            // OnComplete calls this method again. OnExit breaks the loop by cancelling both the
            // tween and the callback group.
            new TimedCallback(TimeSpan.FromSeconds(_TData.TapHandTappingDuration), () =>
            {
                var next = GetRandomLootPosition();
                _Tweener.Tween(_Hand, new {Position = next}, _TData.TapHandMoveDuration)
                    .OnComplete(MoveToNextLoot);
            }, CALLBACKS);
        }

        private Vector2 GetRandomLootPosition()
        {
            var uncollected = _Collectibles.Where(s => !s.IsCollected).ToList();
            // There must be at least one uncollected item. The pick is uniform over the
            // uncollected items, so the hand never targets a hidden one.
            return uncollected[_Rnd.Next(0, uncollected.Count)].HitBox.Center();
        }

        protected override void OnExit()
        {
            base.OnExit();

            // The hand's tween is cancelled first, so its OnComplete cannot schedule a new
            // callback after the group is cancelled.
            _Tweener.TargetCancel(_Hand);

            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Hand.Visible = false;

            foreach (var collectible in _Collectibles)
            {
                collectible.DeregisterListener(this);
                collectible.SetActive(false);
            }
        }

        public void OnCollected(ICollectible collectible)
        {
            _CollectSfx.Play();
            // Only the first collection stops the hand. Later ones just count.
            if (_CollectionsMade == 0)
            {
                _Hand.Stop();
            }

            _CollectionsMade++;
            // Once the count reaches CollectionsCount, for example 3, every item is deactivated so
            // nothing more is collected before the state exits.
            if (_CollectionsMade == _TData.CollectionsCount)
            {
                foreach (var obj in _Collectibles)
                {
                    obj.SetActive(false);
                }

                EndState = true;
            }
        }

        /// <summary>
        /// The tweener belongs to this state and is disposed with it, not on exit.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
