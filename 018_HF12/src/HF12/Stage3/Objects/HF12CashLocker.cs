/*
 * Drives a locker-opening animation in two steps and notifies listeners when it finishes. Open
 * queues an end action on the handle-turn animation, which hides the cut-out door sprite, shows
 * and restarts the door-open animation and plays its sound. A second end action on the door-open
 * animation calls each registered listener. Reset returns both animations to frame 0, hides the
 * door and shows the handle, then applies the frame offsets again. Child objects are looked up by
 * this object's name plus a fixed suffix.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Audio;
using HF12.Stage3.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace HF12.Stage3.Objects
{
    [ObjectTag("HF12CashLocker")]
    public sealed class HF12CashLocker : CustomObject, ICashLocker
    {
        private readonly IAnimFrameData _DoorOpenFrameData;

        private readonly AnimSprite _DoorOpenAnim;
        private readonly AnimSprite _HandleTurnAnim;
        private readonly Sprite _DoorWithCutoutSprite;
        private readonly ISoundEffect _DoorOpenSfx;
        private readonly List<ICashLockerListener> _Listeners = new List<ICashLockerListener>();

        public HF12CashLocker(ParsedPackage package) : base(package)
        {
            _DoorOpenFrameData = Get<IAnimFrameData>();
            _DoorOpenAnim = Get<AnimSprite>(Name + "-DoorOpen");
            _HandleTurnAnim = Get<AnimSprite>(Name + "-SafeHandleTurn");
            _DoorWithCutoutSprite = Get<Sprite>(Name + "-SafeDoorSprite");
            _DoorOpenSfx = Get<ISoundEffect>(Name + "-DoorOpenSfx");
            SetFrameData(_DoorOpenAnim, _DoorOpenFrameData);
        }

        /// <summary>
        /// Applies offset data to frames 0 through UpperFrameBound minus one.
        /// </summary>
        private void SetFrameData(AnimSprite anim, IAnimFrameData data)
        {
            for (int i = 0; i < anim.UpperFrameBound; i++)
            {
                data.SetFrameData(anim, i);
            }
        }

        public void Open()
        {
            // Both end actions are added before the handle animation restarts, so the door step
            // and listener call are in place before either animation can finish.
            _DoorOpenAnim.AddEndAction(anim =>
            {
                foreach (ICashLockerListener listener in _Listeners)
                {
                    listener.OnLockerOpened();
                }
            }, true);

            _HandleTurnAnim.AddEndAction(anim =>
            {
                _DoorWithCutoutSprite.Visible = false;
                _DoorOpenAnim.Visible = true;
                _DoorOpenAnim.Restart();
                _DoorOpenSfx.Play();
            }, true);

            _HandleTurnAnim.Visible = true;
            _HandleTurnAnim.Restart();
        }

        /// <summary>
        /// Duplicates are ignored, so each listener is called once per finished door animation.
        /// </summary>
        public void RegisterListener(ICashLockerListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ICashLockerListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            _DoorOpenAnim.CurrentFrame = 0;
            _DoorOpenAnim.Visible = false;
            _HandleTurnAnim.CurrentFrame = 0;
            _HandleTurnAnim.Visible = true;
            _DoorWithCutoutSprite.Visible = true;
            // Offsets are applied again after the frame reset, as in the constructor.
            SetFrameData(_DoorOpenAnim, _DoorOpenFrameData);
        }
    }
}
