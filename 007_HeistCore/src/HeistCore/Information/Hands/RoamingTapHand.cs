/*
 * Roams a tap-hand child around a rectangular area split into a ZoneCountX by ZoneCountY grid of
 * equal cells, tapping in one cell and then gliding to a random point in a cell. The area comes
 * from the object's "-TapArea" hitbox or from a later SetRect call. Start shows and starts the tap
 * hand, then a loop runs: Wait schedules a timed callback after TapDuration seconds, the callback
 * tweens the hand to a new point over TravelTime, and the tween's completion calls Wait again.
 * Stop, Reset and Dispose cancel the named callback group; Stop and Reset also cancel the tween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;
using HeistCore.Interfaces.Tutorial.TapHand;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Input;
using OpenTK;
using Logger = Kraken.Core.ErrorManagement.Logger;

namespace HeistCore.Information.Hands
{
    [ObjectTag("RoamingTapHand")]
    public class RoamingTapHand : CustomObject, IRoamingTapHand
    {
        /// <summary>
        /// Group name for the wait callbacks, so that they can be cancelled together.
        /// </summary>
        private const string CALLBACKS = "RoamingHand_Callbacks";

        private readonly float _TapDuration;
        private readonly float _TravelTime;
        private readonly Tweener _Tweener = new Tweener();
        private readonly Random _Rnd = new Random(Environment.TickCount);

        private Rect _HitBox;
        private int _XZones;
        private int _YZones;
        private Vector2 _ZoneSize;
        private List<Rect> _Zones;
        private List<int> _TapIndexes;
        private int _ZoneIndex;
        private ITapHand _TapHand;

        /// <summary>
        /// Position is forwarded to the inner tap hand, so reading or moving this object reads or
        /// moves that hand.
        /// </summary>
        public override Vector2 Position
        {
            get { return _TapHand.Position; }
            set { _TapHand.Position = value; }
        }

        public override Vector2 Offset
        {
            get { return base.Offset; }
            set { base.Offset = value; }
        }

        public RoamingTapHand(ParsedPackage package) : base(package, true, false)
        {
            _XZones = GetValue<int>("ZoneCountX");
            // Zone counts below one are raised to one, so the grid always has at least one cell.
            if (_XZones <= 0)
            {
                _XZones = 1;
            }
            _YZones = GetValue<int>("ZoneCountY");
            if (_YZones <= 0)
            {
                _YZones = 1;
            }
            _TravelTime = GetValue<float>("TravelTime");
            _TapDuration = GetValue<float>("TapDuration");
            // The first child game object implementing ITapHand is the hand that gets moved.
            _TapHand = GetAll<GameObject>().OfType<ITapHand>().First();
            Hitbox hitbox = Get<Hitbox>(Name + "-TapArea");
            // With no tap-area hitbox, the area is an empty rectangle at the origin.
            SetRect(hitbox?.GetGlobalRect() ?? new Rect(0, 0, 0, 0));
        }

        /// <summary>
        /// Zone size is recomputed before the zones because each zone rectangle is built from it.
        /// </summary>
        public void SetRect(Rect area)
        {
            _HitBox = area;
            _ZoneSize = GetZoneSize();
            _Zones = CreateTapZones();
        }

        private Vector2 GetZoneSize()
        {
            // For example, a 300 by 200 area with 3 by 2 zones gives 100 by 100 cells.
            return new Vector2(_HitBox.Width / _XZones, _HitBox.Height / _YZones);
        }

        private List<Rect> CreateTapZones()
        {
            List<Rect> zones = new List<Rect>();
            // Zones are added row by row, so a zone's index is y * _XZones + x; in the 3 by 2
            // example, index 4 is the cell offset (100, 100) from the area's corner.
            for (int y = 0; y < _YZones; y++)
            {
                float offsetY = _HitBox.Y + _ZoneSize.Y * y;
                for (int x = 0; x < _XZones; x++)
                {
                    float offsetX = _HitBox.X + _ZoneSize.X * x;
                    zones.Add(new Rect(offsetX, offsetY, _ZoneSize.X, _ZoneSize.Y));
                }
            }
            return zones;
        }

        public void Start()
        {
            // The hand keeps its current position if it is already inside the area; otherwise it
            // first jumps to a random point in the area.
            if (!_HitBox.Contains(_TapHand.Position))
            {
                _TapHand.Position = GetTapPosition();
            }
            _TapHand.Visible = true;
            _TapHand.Start();
            Wait();
        }

        private void Wait()
        {
            // Fires once after TapDuration seconds and is tagged with the group name so Stop,
            // Reset and Dispose can cancel it.
            new TimedCallback(TimeSpan.FromSeconds(_TapDuration), () => 
            {
                MoveToNext(GetTapPosition());
            }, CALLBACKS);
        }

        public Vector2 GetTapPosition()
        {
            _TapIndexes = GetIndices();
            // Picks a zone uniformly at random from the freshly built index list.
            int index = _TapIndexes[_Rnd.Next(0,_TapIndexes.Count)];
            _TapIndexes.Remove(index);
            if (_TapIndexes.Count == 0)
            {
                _TapIndexes = GetIndices();
                _TapIndexes.Remove(index);
            }

            // Random.Next excludes its upper bound, so coordinates run from the zone's left or top
            // edge up to one less than its right or bottom edge; a zero-width zone yields its left
            // edge.
            var x = _Rnd.Next((int)_Zones[index].X, (int)(_Zones[index].X + _Zones[index].Width));
            var y = _Rnd.Next((int)_Zones[index].Y, (int)(_Zones[index].Y + _Zones[index].Height));
            return new Vector2(x, y);
        }

        private List<int> GetIndices()
        {
            List<int> indices = new List<int>();
            for (int i = 0; i < _Zones.Count; i++)
            {
                indices.Add(i);
            }
            return indices;
        }

        private void MoveToNext(Vector2 position)
        {
            // OnComplete chains back into Wait, closing the tap-and-move loop.
            _Tweener.Tween(_TapHand, new { Position = position }, _TravelTime).OnComplete(Wait);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void Stop()
        {
            _TapHand.Stop();
            _Tweener.Cancel();
            // The callback group is cancelled as well as the tween because the loop may be in its
            // wait phase rather than moving.
            TimedCallbackManager.CancelGroup(CALLBACKS, false);
        }

        public void Reset()
        {
            // Unlike Stop, Reset also hides this object, but it does not call Start on anything.
            Visible = false;
            _TapHand.Stop();
            _Tweener.Cancel();
            TimedCallbackManager.CancelGroup(CALLBACKS, false);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Pending wait callbacks in the group are cancelled on disposal too.
            TimedCallbackManager.CancelGroup(CALLBACKS, false);
        }
    }
}
