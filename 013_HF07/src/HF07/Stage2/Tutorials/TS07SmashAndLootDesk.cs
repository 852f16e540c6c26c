/*
 * Guides the player through breaking the office desk and collecting its coins in the tutorial.
 * OnEnter limits the desk and its coin pile to the tutorial tap counts and activates the desk. It
 * also starts a roaming tap hand over the desk's tap area. The desk then drives the flow through
 * listener callbacks. The first tap changes the text and stops the hand. Breaking the desk moves
 * the hand to the coin pile. Each coin plays a sound, and collecting the last coin ends the state.
 * OnExit deactivates the desk and unregisters the listener so desk events stop reaching this
 * state.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Audio;
using HeistCore.States;
using HeistCore.Interfaces.Tutorial.TapHand;
using HF07.Scenes;
using Kraken.Core.Events;
using OpenTK;
using HF07.Stage2.Interfaces;

namespace HF07.Stage2.Tutorials
{
    public class TS07SmashAndLootDesk : TutorialState, IBreakableContainerListener
    {
        public TS07SmashAndLootDesk()
            : base("TS07SmashTheDrawers")
        {
        }

        string _Callbacks;

        IBreakableContainer _BreakableContainer;

        IRoamingTapHand _RoamingTapHand;

        ISoundEffect _CollectSound;

        NinePatchTextBox _TextBox;

        int _Taps;

        HF07TutorialScene _TutorialScene;

        protected override void OnEnter()
        {
            base.OnEnter();

            _Callbacks = this.StateName + "Callbacks";

            var scene = this.GetScene<HF07Scene2>();

            _TutorialScene = this.GetScene<HF07TutorialScene>();

            var model = this.GetModel<HF07Model>();

            _CollectSound = scene.Get<ISoundEffect>("HF07CoinPileCollect");

            _TextBox = _TutorialScene.Get<NinePatchTextBox>();

            _BreakableContainer = scene.Get<IBreakableContainer>("HF07OfficeDesk");
            _BreakableContainer.RegisterListener(this);

            // These override the real-play counts, so with the defaults the desk breaks after 5
            // taps and the pile empties after 5 more.
            _BreakableContainer.MaxStage = model.TutorialDeskTaps;
            _BreakableContainer.GetCoinPile().MaxStage = model.TutorialDeskCoinTaps;

            _BreakableContainer.SetActive(true);

            // Set up the roaming tap hand to go to the tapping spot
            _RoamingTapHand = _TutorialScene.Get<IRoamingTapHand>("HF07SmashDeskRoamingTapHand");
            _RoamingTapHand.Visible = true;
            _RoamingTapHand.SetRect(_TutorialScene.Data.SmashDeskTapArea);
            _RoamingTapHand.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();

            _BreakableContainer.SetActive(false);
            _BreakableContainer.DeregisterListener(this);

            TimedCallbackManager.CancelGroup(_Callbacks);

            _RoamingTapHand.Visible = false;

            _RoamingTapHand.Stop();
        }

        public void ContainerTapped(IBreakableContainer container)
        {
            // Pre-increment makes this true only on the very first tap, so the prompt changes
            // once.
            if (++_Taps == 1)
            {
                _TextBox.ChangeText("Keep smashing!", TimeSpan.FromSeconds(0.3));
                _RoamingTapHand.Stop();
            }
        }

        public void ContainerBroken(IBreakableContainer container)
        {
            _TextBox.ChangeText ("Grab the loot", TimeSpan.FromSeconds (0.3));

            // The hand is restarted over the coin pile because it was stopped on the first tap.
            _RoamingTapHand.Visible = true;
            _RoamingTapHand.SetRect(_TutorialScene.Data.DeskCoinPileTapArea);
            _RoamingTapHand.Start();
        }

        public void OnLootCollected(IBreakableContainer container, Vector2 position)
        {
            _CollectSound.Play();
            // Stopping the hand after a coin is taken means it only guides the first collection.
            _RoamingTapHand.Stop();
        }

        public void AllLootCollected()
        {
            EndState = true;
        }

    }
}
