/*
 * Builds the second scene. The constructor fetches its pickup area, pickup item, drop area, loot
 * collector and alarm, then hands the first three to the collector. Reset resets every resettable
 * object and leaves the scene hidden.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Alarm;
using HeistCore.Interfaces.Pickups;
using Kraken.Core.Layout;

namespace HF03.Scenes
{
    public sealed class HF03Scene2 : Scene, IResettable
    {
        public IPickupArea PickupArea { get; private set; }
        public IPickupable PickUpItem { get; private set; }
        public IDropArea DropArea { get; private set; }
        public ILootCollector LootCollector { get; private set; }
        public IAlarm Alarm { get; private set; }

        public HF03Scene2() : base("HF03Scene2")
        {
            PickupArea = this.Get<IPickupArea>();
            PickUpItem = this.Get<IPickupable>();
            DropArea = this.Get<IDropArea>();
            LootCollector = this.Get<ILootCollector>();
            // The item and areas must already be fetched before these three calls, or the
            // collector would receive unset values.
            LootCollector.SetPickupable(this.PickUpItem);
            LootCollector.SetPickupArea(this.PickupArea);
            LootCollector.SetDropArea(this.DropArea);
            Alarm = this.Get<IAlarm>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void Reset()
        {
            // Each IResettable resets itself first. The scene is hidden afterwards, whatever those
            // resets did to its visibility.
            foreach (var obj in this.GetAll<IResettable>())
            {
                obj.Reset();
            }
            this.Visible = false;
        }
    }
}
