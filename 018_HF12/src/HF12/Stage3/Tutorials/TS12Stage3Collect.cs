/*
 * Runs the loot grab tutorial. On entry it shows the grab text, places a tapping hand over a
 * random uncollected item in the stage three scene, activates every collectible and listens for
 * collections. MoveToNextLoot loops through timed callbacks and tweens: each pass waits for the
 * tap duration and then moves the hand to another random uncollected item. Every OnCollected call
 * plays a sound. The first call stops the tapping, and reaching the configured count deactivates
 * all collectibles and ends the state. Exit cancels the tween and the callbacks, hides the hand
 * and deregisters from each collectible.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Tutorial;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF12.Scenes;
using HeistCore.States.Heist;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using OpenTK;
using HF12.Stage1.Interfaces;

namespace HF12.Stage3.Tutorials
{
    public class TS12Stage3Collect : TutorialState, ICollectibleListener
    {
        const string CALLBACKS = "TS12Collect_Callbacks";

        HF12Model _Model;
        HF12TutorialData3 _TData;
        HF12TutorialScene _TutorialScene;
        HF12Scene3 _Scene;
        ITapHand _Hand;
        ITextBox _TxtBox;
        ICollectible[] _Collectibles;

        int _CollectionsMade;
        ISoundEffect _CollectSfx;

        /// <summary>
        /// This tweener is owned by the state and moves only the hand. It is cancelled and disposed
        /// in Dispose.
        /// </summary>
        readonly Tweener _Tweener = new Tweener(true);
        /// <summary>
        /// The generator is seeded from the tick count, so the hand visits the loot in a different
        /// order on each run.
        /// </summary>
        readonly Random _Rnd = new Random(Environment.TickCount);

        public TS12Stage3Collect() : base(nameof(TS12Stage3Collect))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF12Model>();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _Scene = GetScene<HF12Scene3>();
            _TData = _TutorialScene.Get<HF12TutorialData3>();
            _Hand = _TutorialScene.Get<ITapHand>($"{nameof(HF12)}-Stage3-TapHand");
            _TxtBox = _TutorialScene.Get<ITextBox>($"{nameof(HF12)}-Stage3-Text");

            _Collectibles = _Scene.GetAll<ICollectible>().ToArray();
            _CollectSfx = _Scene.Get<ISoundEffect>($"{nameof(HF12)}Stage3-CollectSfx");
            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.GrabLootText, _TData.TextChangeTime);
            _Hand.Position = GetRandomLootPosition();
            _Hand.Visible = true;
            _Hand.Start();

            // Starts the repeating cycle. The tween's OnComplete calls MoveToNextLoot again, so
            // the cycle keeps running until OnExit cancels both the hand tween and the callback
            // group.
            MoveToNextLoot();

            foreach (var collectible in _Collectibles)
            {
                collectible.RegisterListener(this);
                collectible.SetActive(true);
            }
        }

        private void MoveToNextLoot()
        {
            new TimedCallback(TimeSpan.FromSeconds(_TData.TapHandTappingDuration), () =>
                {
                    Vector2 point = GetRandomLootPosition();
                    _Tweener.Tween(_Hand, new { Position = point }, _TData.TapHandMoveDuration).OnComplete(MoveToNextLoot);
                }, CALLBACKS);
        }

        Vector2 GetRandomLootPosition()
        {
            // Collected items are filtered out so the hand points only at loot still present. If
            // no uncollected item is left, Next(0, 0) returns 0 and indexing the empty list
            // throws, so callers rely on at least one item remaining.
            var sprites = _Collectibles.Where(s => !s.IsCollected).ToList();
            // The upper bound of Random.Next is exclusive, so with 3 remaining items the index is
            // 0, 1 or 2.
            return sprites[_Rnd.Next(0, sprites.Count)].HitBox.Center();
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancelling the hand tween stops the OnComplete chain that would otherwise schedule
            // MoveToNextLoot again.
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
            // Only the first collection stops the tapping animation. The tween loop started in
            // OnEnter is not cancelled here.
            if (_CollectionsMade == 0)
            {
                _Hand.Stop();
            }
            _CollectionsMade += 1;

            _CollectSfx.Play();

            // With a CollectionsCount of 3, the third call brings the counter to 3. That call
            // deactivates every collectible so no more items can be taken, then ends the state.
            if(_CollectionsMade == _TData.CollectionsCount)
            {
                foreach (var collectible1 in _Collectibles)
                {
                    collectible1.SetActive(false);
                }
                
                EndState = true;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
