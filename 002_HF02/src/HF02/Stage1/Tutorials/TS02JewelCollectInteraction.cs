/*
 * Has the player collect jewels from the tutorial compartment while a tap hand points at a random
 * uncollected one. OnEnter registers this state and the compartment as listeners on each
 * uncollected jewel and activates it. Each Collected callback either moves the hand to another
 * random jewel or, once enough are collected, calls Complete. Complete stops the hand, deactivates
 * the jewels and shows "Easy!"; a timed callback then shrinks the text and ends the state. OnExit
 * deregisters the listeners and cancels the pending callback group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core.Common.Objects.Tutorials;

using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;

using HF02.Scenes;
using HF02.Stage1.Interfaces;
using HF02.Stage1.Objects;

using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;

using OpenTK;

namespace HF02.Stage1.Tutorials
{
    #region TS02JewelCollectInteraction

    public class TS02JewelCollectInteraction : TutorialState, IJewelListener
    {
        public TS02JewelCollectInteraction() : base("TSJewelCollectInteraction")
        {
        }

        #region Private Members

        /// <summary>
        /// Group name for the timed callback created in Complete, so OnExit can cancel it if the
        /// state is left early.
        /// </summary>
        private const string CALLBACKS = "TS_JEWELLER_INFO";
        private List<IJewel> _Jewels;
        private HF02JewelerScene _Scene;
        private ITapHand _Hand;
        private NinePatchTextBox _TxtBox;

        private ICompartment _TutorialCompartment;
        private HF02Model _HF02Model;
        /// <summary>
        /// Seeded from the tick count, so the hand's jewel choice differs between runs.
        /// </summary>
        private readonly Random _Rnd = new Random(Environment.TickCount);
        private readonly Tweener _Tweener = new Tweener(true);

        #endregion

        protected override void OnEnter()
        {
            base.OnEnter();
            _HF02Model = GetModel<HF02Model>();
            _TxtBox = GetScene<HF02TutorialScene>().TextBox;
            _Scene = GetScene<HF02JewelerScene>("Jewelers");
            var scene = GetScene<HF02TutorialScene>();
            _TutorialCompartment = scene.TutorialCompartment;
            _Hand = scene.TapHand;
            _Jewels = _TutorialCompartment.Jewels.Where(j => j.Collected == false).ToList();
            for (int i = _Jewels.Count - 1; i >= 0; i--)
            {
                var jewel = _Jewels[i];
                jewel.RegisterListener(this);
                // The cast requires the tutorial compartment to be an HF02JewelCompartment; any
                // other type throws InvalidCastException.
                jewel.RegisterListener((HF02JewelCompartment)_TutorialCompartment);
                jewel.Active = true;
            }
            _Hand.Position = GetRandomJewelOffset();
            _Hand.Visible = true;
            _Hand.Start();
        }

        public void Collected(long value, Vector2 position)
        {
            // Counts only jewels that were uncollected on entry. With TutorialCollects 3, the
            // first two collections move the hand and the third calls Complete.
            if (_Jewels.Count(s => s.Collected) >= _HF02Model.TutorialCollects)
            {
                Complete();
                return;
            }
            _Tweener.Tween(_Hand, new { Position = GetRandomJewelOffset() }, 0.2f);
        }

        /// <summary>
        /// Shuffles _Jewels in place, then picks a random uncollected jewel and returns its hit box
        /// centre; at least one uncollected jewel must remain.
        /// </summary>
        private Vector2 GetRandomJewelOffset()
        {
            _Jewels.Shuffle(_Rnd);
            var availableJewels = _Jewels.Where(s => s.Collected == false).ToList();
            return availableJewels[_Rnd.Next(0, availableJewels.Count)].HitBox.Center();
        }

        private void Complete()
        {
            _Hand.Stop();
            foreach (var j in _TutorialCompartment.Jewels)
            {
                j.Active = false;
            }
            _TxtBox.Visible = true;
            // Chain: once the text change finishes, wait two seconds, shrink the box over 0.2
            // seconds, then end the state.
            _TxtBox.ChangeText("Easy!", TimeSpan.FromSeconds(0.2),
                () => new TimedCallback(TimeSpan.FromSeconds(2),
                    () => _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () => EndState = true),
                    CALLBACKS));
        }

        protected override void OnExit()
        {
            base.OnExit();
            for (int i = _Jewels.Count - 1; i >= 0; i--)
            {
                _Jewels[i].DeregisterListener(this);
                _Jewels[i].DeregisterListener((HF02JewelCompartment)_TutorialCompartment);
            }
            // Stops the "Easy!" callback from setting EndState after the state has exited.
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Jewels.Clear();
            _Hand.Stop();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TxtBox.Visible = false;
        }
    }

    #endregion
}
