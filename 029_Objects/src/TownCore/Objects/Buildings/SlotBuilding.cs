/*
 * Slot game building whose look follows its unlock state. While locked, the house and sign use an
 * HSV shader and the level-unlock overlay and credit badge can show; once unlocked and visible,
 * they get the stock shader and the glow plays back and forth. A button release tells listeners
 * the id and the unlocked flag, but only after SetUnlocked has run. A credit lock controller, if
 * present, drives SetUnlocked through its callback. SetCost and Unlock do nothing.
 */
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Towns.Objects.Buildings;
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("GameBuilding")]
    public sealed class SlotBuilding : CustomObject, ISlotBuilding
    {
        /// <summary>
        /// Static, so all buildings share one generator and their glows start at different frames.
        /// </summary>
        private static readonly Random _Rng = new Random();

        private readonly Notifier<IBuildingListener> _Notifier = new Notifier<IBuildingListener>();
        private readonly Vector2 _DoorOffset;

        private readonly Button _Button;
        private readonly BuildingSign _Sign;
        private readonly AnimSprite _Glow;
        private readonly HsvShader _BwShader;
        private readonly Shader _StockShader;
        private readonly Sprite _House;

        private readonly BuildingLevelUnlock _LevelUnlock;
        private readonly BuildingCreditUnlockBadge _CreditLockBadge;
        private readonly BuildingCreditLockController _CreditLockController;
        private readonly BuildingBetMultiplierBadge _BetMultiplierBadge;
        private bool _Unlocked;

        private bool _UnlockStatusSet;

        public Vector2 DoorPosition => ParentAnchor.GetAbsolutePosition() + _DoorOffset;
        public Vector2 DoorOffset => ParentAnchor.Offset + _DoorOffset;
        public string Id { get; }

        public SlotBuilding(ParsedPackage package)
            : base(package, true, false)
        {
            Id = package.GetValue<string>("Id");
            ParentAnchor = Anchor.GetAnchorByName(package.GetValue<string>("ParentAnchor"));
            _DoorOffset = package.GetValue<Vector2>("DoorPosition");

            _Button = Get<Button>();
            if (_Button == null)
            {
                throw new BadLayoutXML($"A button needs to be defined for the SlotBuilding with ID {Id}");
            }

            _Button.OnRelease += OnSlotReleased;
            _Sign = GetAll<BuildingSign>().FirstOrDefault();

            _BwShader = new HsvShader
            {
                HSVOffset = new Vector3(1, 0, 0.9f)
            };

            _StockShader = ShaderManager.GetStockShader();

            // The sign starts with the locked shader until SetUnlocked decides otherwise.
            if (_Sign?._SignSprite != null)
            {
                _Sign._SignSprite.SetCustomShader(_BwShader);
            }

            _House = Get<Sprite>(s => s.Name.Contains("House"));

            _Glow = Get<AnimSprite>(s => s.Name.Contains("Glow"));
            if (_Glow != null)
            {
                int numFrames = _Glow.UpperFrameBound - _Glow.LowerFrameBound;
                // The random starting frame keeps the glows of several buildings out of step.
                _Glow.CurrentFrame = _Rng.Next(numFrames);
                // When an end is reached, the sign of Fps is flipped and playback jumps to the
                // bound the new direction starts from. For example, Fps 12 becomes -12 and
                // playback starts at UpperFrameBound, so the glow plays forward, then backward,
                // and so on.
                _Glow.AddEndAction(anim =>
                {
                    anim.Fps = -anim.Fps;
                    anim.CurrentFrame = anim.Fps > 0 ? anim.LowerFrameBound : anim.UpperFrameBound;
                }, false);
            }

            _LevelUnlock = Get<BuildingLevelUnlock>();
            if (_LevelUnlock != null)
            {
                // The centre is half the sign sprite's size, e.g. 200x100 gives (100,50). Without
                // a sign sprite, half of the house's size is used, which then needs a House
                // sprite.
                var center = _Sign?._SignSprite != null ? _Sign._SignSprite.Size / 2 : _House.Size / 2;
                _LevelUnlock.SetCenter(center);
                _LevelUnlock.Visible = false;
            }

            _CreditLockBadge = Get<BuildingCreditUnlockBadge>();
            _CreditLockController = Get<BuildingCreditLockController>();
            if (_CreditLockController != null)
            {
                // The controller reports lock changes by calling SetUnlocked directly.
                _CreditLockController.OnBuildingLockChanged = SetUnlocked;
            }

            _BetMultiplierBadge = Get<BuildingBetMultiplierBadge>();
        }

        private void OnSlotReleased(ClickableObject obj)
        {
            // Clicks are ignored until the unlock state is known.
            if (!_UnlockStatusSet) return;
            _Notifier.Invoke<IBuildingListener>(s => s.OnBuildingSelected(Id, _Unlocked));
        }

        public void SetCost(long cost)
        {
        }

        public void SetEnabled(bool toEnable)
        {
            _Button.InputEnabled = toEnable;
        }

        public void Unlock()
        {
        }

        public void SetLevelRequired(int levelReq)
        {
            _LevelUnlock?.SetUnlockLevel(levelReq);
        }

        public void SetBetMultiplier(long betMultiplier)
        {
            _BetMultiplierBadge?.SetMultiplier(betMultiplier);
        }

        public void SetUnlocked(bool unlocked)
        {
            // The flag is set before calling the controller, so if that call comes back into
            // SetUnlocked through the callback, this branch does not run again. The outer call
            // then goes on with its own argument and overwrites what the nested call set.
            if (!_UnlockStatusSet && _CreditLockController != null)
            {
                // To ensure proper building state on Client Start
                _UnlockStatusSet = true;
                _CreditLockController.SetBuildingLockStatus();
            }

            _UnlockStatusSet = true;
            _Unlocked = unlocked;
            _Sign?.SetEnabled(_Unlocked);
            if (_LevelUnlock != null)
            {
                _LevelUnlock.Visible = !unlocked;
            }

            if (_CreditLockBadge != null)
            {
                _CreditLockBadge.Visible = !unlocked;
                // The badge relies on a credit lock controller being present to read
                // CreditRequired.
                _CreditLockBadge.SetUnlockCost(_CreditLockController.CreditRequired);
            }

            if (_Sign?._SignSprite != null && _House != null)
            {
                // The building's own Visible also counts: a hidden building keeps the locked
                // shader even when unlocked.
                if (Visible && _Unlocked)
                {
                    _Sign._SignSprite.SetCustomShader(_StockShader);
                    _House.SetCustomShader(_StockShader);
                }
                else
                {
                    _Sign._SignSprite.SetCustomShader(_BwShader);
                    _House.SetCustomShader(_BwShader);
                }
            }

            if (_Glow != null)
            {
                _Glow.Visible = Visible && _Unlocked;
                // The glow only plays while it is shown, so a locked or hidden building leaves it
                // still.
                _Glow.Playing = _Glow.Visible;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void RegisterListener(IBuildingListener listener)
        {
            _Notifier.Add(listener);
        }

        public void DeregisterListener(IBuildingListener listener)
        {
            _Notifier.Remove(listener);
        }

    }
}
