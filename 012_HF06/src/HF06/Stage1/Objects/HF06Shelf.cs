/*
 * Builds a shelf of bottles from sprite templates and places one bottle on each bottle node, then
 * reports taps on those bottles to registered listeners. The constructor pairs each numbered
 * bottle sprite with its glow sprite and orders the nodes by depth. CreateBottles fills every
 * node, mixing required ids, capped random ids and a set number of required bottles at the front
 * node. It also switches input on. Reset disposes the bottles and runs CreateBottles again with
 * the arguments it last received, so CreateBottles must be called before Reset. OnMousePress hands
 * the visible bottles under the touch to each listener, and any bottle a listener returns is
 * dropped from the shelf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF06.Stage1.Objects
{
    [ObjectTag("HF06Shelf")]
    public sealed class HF06Shelf : CustomObject, IShelf
    {
        /// <summary>
        /// Shared by every shelf and seeded once, on the first construction.
        /// </summary>
        static Random _Random;

        /// <summary>
        /// Sorted deepest-first by the Z that BottleZFormat yields for each node's ID, so the first
        /// node has the highest Z value.
        /// </summary>
        readonly HF06BottleNode[] _BottleNodes;
        /// <summary>
        /// Maps a bottle id to its plain sprite (Item1) and its glow sprite (Item2), which are
        /// copied for each bottle.
        /// </summary>
        readonly Dictionary<int, Tuple<Sprite, Sprite>> _BottleTemplates;
        readonly List<IBottle> _Bottles;
        readonly string _BottleZFormat;
        readonly int _BottleMovingZ;
        readonly string _GlowZFormat;
        readonly int _DuplicateCap;
        readonly float _FailBottleGlowSeconds;

        /// <summary>
        /// Saved by CreateBottles so that Reset can rebuild the shelf with the same input.
        /// </summary>
        int[] _PreviousRequiredBottleIDs;
        int[] _PreviousForbiddenBottleIDs;
        int _RequiredForwardBottles;
        /// <summary>
        /// Counts required bottles forced onto the front node; only Reset sets it back to zero.
        /// </summary>
        int _BottlesForcedForward;

        readonly List<IShelfListener> _Listeners;

        public HF06Shelf(ParsedPackage package) : base(package)
        {
            _BottleTemplates = new Dictionary<int, Tuple<Sprite, Sprite>>();
            _Bottles = new List<IBottle>();
            _Listeners = new List<IShelfListener>();

            if(_Random == null)
                _Random = new Random(Environment.TickCount);

            var bottleTakeIds = new List<int>();
            // Both "HF06Bottle3" and "HF06Bottle3Glow" give id 3, so the id list below is made
            // distinct.
            foreach (var sprite in GetAll<Sprite>(s => s.Name.StartsWith("HF06Bottle")))
            {
                int id;
                if(!int.TryParse(sprite.Name.Replace("HF06Bottle", "").Replace("Glow", ""), out id))
                    continue;

                if(bottleTakeIds.Contains(id))
                    continue;

                bottleTakeIds.Add(id);
            }

            foreach (var id in bottleTakeIds)
            {
                var bottleTemplate = Get<Sprite>(s => s.Name.Equals($"HF06Bottle{id}"));
                var bottleGlowTemplate = Get<Sprite>(s => s.Name.Equals($"HF06Bottle{id}Glow"));

                // Ids that lack either the plain sprite or the glow sprite are left out and can
                // never be placed.
                if (bottleTemplate == null || bottleGlowTemplate == null)
                    continue;

                _BottleTemplates.Add(id, new Tuple<Sprite, Sprite>(bottleTemplate, bottleGlowTemplate));
            }

            _BottleZFormat = GetValue<string>("BottleZFormat");
            string bottleMovingZString;
            // BottleZMoving may be a layout-order name, resolved through LayoutOrders, or a plain
            // integer.
            _BottleMovingZ = package.TryGetValue("BottleZMoving", out bottleMovingZString)
                ? LayoutOrders.GetZValue(bottleMovingZString)
                : GetValue<int>("BottleZMoving");
            _GlowZFormat = GetValue<string>("GlowZFormat");
            _DuplicateCap = GetValue<int>("DuplicateCap");
            _BottleNodes = GetAll<HF06BottleNode>().OrderByDescending(s => LayoutOrders.GetZValue(string.Format(_BottleZFormat, s.ID))).ToArray();
            _FailBottleGlowSeconds = GetValue<float>("FailBottleGlowSeconds");
            // Kept off until CreateBottles has placed bottles.
            InputEnabled = false;
        }

        public IBottle[] Bottles => _Bottles.ToArray();

        public void CreateBottles(int[] requiresBottleIDs, int[] forbiddenBottleIDs, int requiredForwardBottles)
        {
            _RequiredForwardBottles = requiredForwardBottles;
            _PreviousRequiredBottleIDs = requiresBottleIDs;
            _PreviousForbiddenBottleIDs = forbiddenBottleIDs;

            var bottleSearchIds = _BottleTemplates.Keys.ToList();
            // Filler ids exclude both required and forbidden ids, so a required id only appears
            // through the required list.
            bottleSearchIds = bottleSearchIds.Except(requiresBottleIDs).ToList();
            bottleSearchIds = bottleSearchIds.Except(forbiddenBottleIDs).ToList();

            var allowedBottleIds = bottleSearchIds.ToList();
            var bottleIdToCount = bottleSearchIds.ToDictionary(k => k, v => 0);

            var requiredBottleTakeIds = requiresBottleIDs.ToList();

            var totalShelfBottles = _BottleNodes.Length;

            var maxBottleNodeZ = _BottleNodes.Max(s => LayoutOrders.GetZValue(string.Format(_BottleZFormat, s.ID)));
            // The front node is the first node with the highest Z; more than one node may share
            // this ID.
            var frontNodeId = _BottleNodes.First(s => LayoutOrders.GetZValue(string.Format(_BottleZFormat, s.ID)) == maxBottleNodeZ).ID;

            if (totalShelfBottles < requiredBottleTakeIds.Count)
                Logger.Log(Logger.LogType.WARNING, "Not enough space on the shelf for all required bottles");
            
            for (var i = 0; i < totalShelfBottles; i++)
            {
                var bottleNode = _BottleNodes[i];
                var preferRequired = _Random.NextDouble() >= 0.5;
                // Nodes still to fill. For example, with 6 nodes, 2 required ids left and 4
                // bottles placed, 2 remains, which is not above 2, so a required id is used
                // whatever the coin flip gives.
                var shouldCheck = totalShelfBottles - _Bottles.Count;
                var shouldUseRequired = requiredBottleTakeIds.Any() && (shouldCheck <= requiredBottleTakeIds.Count || preferRequired);

                var bottlesToSpawnUntilForcedForward = _RequiredForwardBottles - _BottlesForcedForward;
                // Only checked while required ids remain; otherwise the front node takes a normal
                // pick.
                if (bottleNode.ID == frontNodeId && bottlesToSpawnUntilForcedForward > 0 && requiredBottleTakeIds.Any())
                {
                    var nodesOnFront = 0;
                    // Counts the front-ID nodes from this one onward. When the bottles still owed
                    // to the front are at least that many, this node must take a required id.
                    for (var n = i; n < totalShelfBottles; n++)
                    {
                        if (_BottleNodes[n].ID == frontNodeId)
                            nodesOnFront++;
                    }

                    if (bottlesToSpawnUntilForcedForward >= nodesOnFront)
                    {
                        shouldUseRequired = true;
                        _BottlesForcedForward++;
                    }
                }

                int bottleId;
                if (shouldUseRequired)
                {
                    var requiredBottleId = _Random.GetFromCollection(requiredBottleTakeIds);
                    requiredBottleTakeIds.Remove(requiredBottleId);
                    bottleId = requiredBottleId;
                }
                else if (allowedBottleIds.Any())
                {
                    bottleId = _Random.GetFromCollection(allowedBottleIds);
                    // With a DuplicateCap of 2, the second pick of an id removes it from further
                    // capped picks.
                    if (++bottleIdToCount[bottleId] >= _DuplicateCap)
                        allowedBottleIds.Remove(bottleId);
                }
                else
                {
                    // Every filler id has hit the cap, so picks now come from all filler ids
                    // without a limit.
                    bottleId = _Random.GetFromCollection(bottleSearchIds);
                }

                var bottle = CreateBottle(bottleId, bottleNode);
                _Bottles.Add(bottle);
            }

            // Compares against a running total that is not cleared here, so repeated calls without
            // Reset add to it.
            if(_BottlesForcedForward != _RequiredForwardBottles)
                Logger.Log(Logger.LogType.ERROR, "Failed to distribute real bottles to front of shelf");

            if(requiredBottleTakeIds.Any())
                Logger.Log(Logger.LogType.ERROR, "Failed to successfully include all required bottle id's from server.");

            InputEnabled = true;
            // The shelf takes the highest bottle Z for both drawing order and touch priority.
            TouchPriority = Z = _Bottles.Max(s => s.Z);
            InputManager.RegisterInputListener(this);
        }

        HF06Bottle CreateBottle(int id, HF06BottleNode bottleNode)
        {
            var bottleDepth = LayoutOrders.GetZValue(string.Format(_BottleZFormat, bottleNode.ID));

            // Copies are made so that the templates stay untouched for later bottles.
            var bottleSprite = (Sprite) _BottleTemplates[id].Item1.Copy();
            bottleSprite.Z = bottleDepth;
            bottleSprite.Visible = true;

            var glowDepth = LayoutOrders.GetZValue(string.Format(_GlowZFormat, bottleNode.ID));
            var bottleGlowSprite = (Sprite) _BottleTemplates[id].Item2.Copy();
            bottleGlowSprite.Z = glowDepth;
            // The glow starts hidden, at its own depth for the node.
            bottleGlowSprite.Visible = false;

            var bottle = new HF06Bottle(bottleSprite, bottleGlowSprite, id, _BottleMovingZ)
            {
                ParentAnchor = ParentAnchor,
                Position = bottleNode.Position,
                Z = bottleDepth,
                FailGlowSeconds = _FailBottleGlowSeconds,
                Visible = true
            };

            // The bottle is added as a child of the shelf, and Reset disposes it through _Bottles.
            Add(bottle);
            return bottle;
        }


        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            _BottlesForcedForward = 0;
            foreach (var bottle in _Bottles)
                bottle.Dispose();

            _Bottles.Clear();
            // Unregistered first because CreateBottles registers this shelf again.
            InputManager.UnRegisterInputListener(this);
            CreateBottles(_PreviousRequiredBottleIDs, _PreviousForbiddenBottleIDs, _RequiredForwardBottles);
        }

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
        }

        public void RegisterListener(IShelfListener listener)
        {
            // Ignores duplicates, so a listener is called only once per press.
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IShelfListener listener)
        {
            if(!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }

        #region IInputListener

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = false;
            // Only visible bottles whose hit box holds the point are offered.
            var availableBottles = _Bottles.Where(s => s.Visible && s.HitBox.Contains(position)).ToArray();
            // Listeners run from the last registered to the first, and each sees the list minus
            // any bottle an earlier listener took. Taken bottles are removed from _Bottles but not
            // disposed here.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                var shouldRemove = _Listeners[i].BottlesSelected(availableBottles, position, id);
                if (shouldRemove != null)
                {
                    var updatedBottles = availableBottles.ToList();
                    updatedBottles.Remove(shouldRemove);
                    availableBottles = updatedBottles.ToArray();
                    _Bottles.Remove(shouldRemove);
                }
            }
            return true;
        }

        public void CancelPress(object data = null)
        {
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
        }

        public bool PerformHitTest(Vector2 position)
        {
            return _Bottles.Any(s => s.HitBox.Contains(position));
        }

        #endregion
    }
}
