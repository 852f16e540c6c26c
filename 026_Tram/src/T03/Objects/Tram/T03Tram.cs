/*
 * Parks a tram building and turns it into a selectable heist building. On construction the anchor
 * is tweened from its current offset to a parked offset, and when the tween completes the lock and
 * star visuals appear. Button input is on only while the tram is both enabled and parked. A button
 * release tells registered listeners that this building was selected, but only once cost and star
 * rating have been set and the tram has parked.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using OpenTK;

namespace T03.Objects.Tram
{
    [ObjectTag("T03Tram")]
    public sealed class T03Tram : CustomObject, IHeistBuilding
    {
        /// <summary>
        /// World-space door: the anchor's absolute position plus the configured door offset;
        /// DoorOffset gives the same point relative to the anchor's parent.
        /// </summary>
        public Vector2 DoorPosition => ParentAnchor.GetAbsolutePosition() + _DoorOffset;
        public Vector2 DoorOffset => ParentAnchor.Offset + _DoorOffset;
        public string Id { get; }
        private readonly Notifier<IBuildingListener> _Notifier = new Notifier<IBuildingListener>();
        private readonly Button _Button;
        private readonly Vector2 _DoorOffset;
        private readonly Tweener _Tweener = new Tweener();

        private readonly IBuildingLock _Lock;
        private readonly Vector2 _ParkedOffset;
        private readonly float _MoveSpeed;
        private readonly IStarVisual _StarVisual;
        private bool _CostSet;
        private bool _StarsSet;
        private bool _Parked;
        private bool _Enabled;

        public T03Tram(ParsedPackage package) : base(package, true)
        {
            Id = package.GetValue<string>(nameof(Id));

            _DoorOffset = GetValue<Vector2>("DoorPosition");

            _Button = Get<Button>();
            // A tram without a button can never be selected, so construction fails with a layout
            // error instead.
            if (_Button == null)
            {
                throw new Kraken.Core.ErrorManagement.Exceptions.BadLayoutXML($"A button needs to be defined for the SlotBuilding with ID {Id}");
            }
            _Button.OnRelease += OnHeistReleased;

            _ParkedOffset = GetValue<Vector2>("ParkedOffset");
            _MoveSpeed = GetValue<float>("MoveSpeed");
            _Lock = GetAll<IBuildingLock>().FirstOrDefault();
            _StarVisual = Get<IStarVisual>();
            // Called last because the tween reads _ParkedOffset and _MoveSpeed, which must already
            // be loaded.
            MoveTram();
        }

        private void MoveTram()
        {
            if (_Parked)
            {
                return;
            }
            // Duration scales with distance so speed stays constant: from offset (0,0) to
            // (300,400) the length is 500, and at MoveSpeed 250 the tween lasts 2.
            var length = ((_ParkedOffset - ParentAnchor.Offset).Length);
            _Tweener.Tween(ParentAnchor, new { Offset = _ParkedOffset }, length / _MoveSpeed).Ease(Ease.CubeInOut).OnComplete(OnTramParked);
        }

        private void OnTramParked()
        {
            _Parked = true;
            _Lock.Visible = true;
            _StarVisual.Visible = true;
            _StarVisual.AnimateBanner();
            // SetEnabled may have run before parking, so input is re-evaluated here using both
            // flags.
            _Button.InputEnabled = (_Enabled && _Parked);
        }

        public void SetEnabled(bool toEnable)
        {
            _Enabled = toEnable;
            _Button.InputEnabled = (_Enabled && _Parked);
        }

        public void SetCost(long cost)
        {
            _CostSet = true;
            _Lock.SetCostText(cost);
        }

        public void SetStarRating(long stars)
        {
            _StarsSet = true;
            _StarVisual.SetStarRating(stars);
            _StarVisual.AnimateStars();
        }

        private void OnHeistReleased(ClickableObject obj)
        {
            // Releases arrive while cost, stars or parking are still pending and are silently
            // dropped until all three hold.
            if (!(_CostSet && _StarsSet && _Parked))
            {
                return;
            }
            _Notifier.Invoke<IBuildingListener>(s => s.OnBuildingSelected(Id, true));
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
            // The tween is cancelled before disposal, so a park still in progress is stopped.
            _Tweener.Cancel();
            _Tweener.Dispose();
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
