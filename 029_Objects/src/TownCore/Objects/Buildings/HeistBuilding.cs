/*
 * Clickable heist building that tells registered listeners when its button is released, but only
 * after both the cost and the star rating have been set. The constructor reads the id, parent
 * anchor and door offset from the package, throws BadLayoutXML if there is no button, and starts
 * the banner animation. The cost goes to the first IBuildingLock child and the stars go to the
 * star visual.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("HeistBuilding")]
    public sealed class HeistBuilding : CustomObject, IHeistBuilding
    {
        private readonly Button _Button;
        private readonly Vector2 _DoorOffset;

        private readonly IBuildingLock _Lock;
        private readonly IStarVisual _StarVisual;

        private readonly Notifier<IBuildingListener> _Notifier = new Notifier<IBuildingListener>();
        private bool _CostSet;
        private bool _StarsSet;

        public string Id { get; }

        /// <summary>
        /// DoorPosition is absolute; DoorOffset is relative, combining the anchor's offset with the
        /// configured door offset.
        /// </summary>
        public Vector2 DoorPosition => ParentAnchor.GetAbsolutePosition() + _DoorOffset;
        public Vector2 DoorOffset => ParentAnchor.Offset + _DoorOffset;

        public HeistBuilding(ParsedPackage package)
            : base(package, true, true)
        {
            Id = package.GetValue<string>("Id");
            // ParentAnchor must be set here, because both door properties read it.
            ParentAnchor = Anchor.GetAnchorByName(package.GetValue<string>("ParentAnchor"));
            _DoorOffset = package.GetValue<Vector2>("DoorPosition");
            _StarVisual = Get<IStarVisual>();

            _Button = Get<Button>();
            if (_Button == null)
            {
                throw new BadLayoutXML($"A button needs to be defined for the SlotBuilding with ID {Id}");
            }

            _Button.OnRelease += OnHeistReleased;
            _Lock = GetAll<IBuildingLock>().FirstOrDefault();

            // The banner animates from construction on; the stars animate only once SetStarRating
            // runs.
            _StarVisual.AnimateBanner();
        }

        private void OnHeistReleased(ClickableObject obj)
        {
            if (!_CostSet || !_StarsSet) return;

            // Always reports the building as unlocked (true), unlike SlotBuilding.
            _Notifier.Invoke<IBuildingListener>(s => s.OnBuildingSelected(Id, true));
        }

        public void SetCost(long cost)
        {
            _CostSet = true;
            // _Lock comes from FirstOrDefault, so this call needs an IBuildingLock child in the
            // layout.
            _Lock.SetCostText(cost);
        }

        public void SetStarRating(long stars)
        {
            // Together with _CostSet, this enables click notifications.
            _StarsSet = true;
            _StarVisual.SetStarRating(stars);
            _StarVisual.AnimateStars();
        }

        public void SetEnabled(bool toEnable)
        {
            // Disabling only stops input on the button; the look and the listeners are not
            // changed.
            _Button.InputEnabled = toEnable;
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
