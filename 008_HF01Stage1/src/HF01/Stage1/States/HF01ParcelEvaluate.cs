/*
 * Closes one parcel attempt: it updates the attempts bar, then either destroys the sequence's last
 * parcel and pays its value or, after a failed sequence, waits a second before ending. The
 * parcel's destroy event drives the payout and the delayed end, and leaving the state tells the
 * model the sequence is over.
 */
using System;
using System.Linq;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF01.Scenes;
using HF01.Stage1.Interfaces.Parcel;
using Core.Common.Helper;

namespace HF01.Stage1.States
{
    public class HF01ParcelEvaluate : HeistState, IParcelDestroyListener
    {
        private HF01Model _Model;
        private IHFUIAttemptsBar _AttemptsBar;
        private IValueCreator _ValueCreator;
        private IParcel _LastParcel;

        public HF01ParcelEvaluate()
            : base("HF01ParcelEvaluate")
        {
        }


        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF01Model>();
            HF01Scene scene = GetScene<HF01Scene>();
            _ValueCreator = scene.Get<IValueCreator>();
            // The target parcel is the one whose ID is last in the model's sequence; First throws
            // if no parcel matches.
            int id = _Model.GetSequence().Last();
            _LastParcel = scene.Parcels.First(s => s.ID == id);
            _LastParcel.RegisterListener(this);

            _AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();

            // Shows remaining out of maximum, e.g. 5 max and 2 used gives 3 of 5.
            _AttemptsBar.SetAttempts(_Model.MaxAttempts - _Model.CurrentAttempts, _Model.MaxAttempts);

            if (_Model.SequenceSuccessful)
            {
                // Destroying raises ParcelDestroyed on this listener, which ends the state.
                _LastParcel.Destroy();
            }
            else
            {
                new Kraken.Core.Events.TimedCallback(TimeSpan.FromSeconds(1), () =>
                {
                    EndState = true;
                });
            }
        }

        public void ParcelDestroyed(IParcel parcel)
        {
            _ValueCreator.Create(_Model.ParcelValue, _LastParcel.HitBox.Center(), _LastParcel.Z + 2);

            GetUIComponent<IHFUICashMeter>().ChangeCash(_Model.ParcelValue, TimeSpan.FromSeconds(1));

            new Kraken.Core.Events.TimedCallback(TimeSpan.FromSeconds(3.5), () =>
            {
                EndState = true;
            });
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Model.EndOfSequence();
            _LastParcel.DeregisterListener(this);
        }
    }
}
