/*
 * Builds the jeweler scene by finding its value creator, shutter and numbered compartments once at
 * construction, and resets its resettable objects on demand.
 */
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HeistCore.Interfaces.WinDisplay;
using HF02.Stage1.Interfaces;
using HF02.Stage1.Objects;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF02.Scenes
{
	public sealed class HF02JewelerScene : Scene, IResettable
	{
		public IValueCreator ValueCreator { get; set; }
		public HF02Shutter Shutter { get; set; }
		public ICompartment[] Compartments { get; private set; }

		public HF02JewelerScene() : base("HF02JewelersScene")
		{
			ValueCreator = GetObjectsFromScene<GameObject>().OfType<IValueCreator>().First();
			// The cast throws if the first IShutter found is not an HF02Shutter.
			Shutter = (HF02Shutter)GetObjectsFromScene<GameObject>().OfType<IShutter>().First();
			// Names without the HF02Compartment- prefix are dropped, and the rest are ordered by
			// the number after it, so -10 follows -2. A suffix that is not a number makes
			// int.Parse throw.
			Compartments = this.GetAll<ICompartment>(s => s.Name.StartsWith("HF02Compartment-"))
				.OrderBy(s => int.Parse(s.Name.Replace("HF02Compartment-", ""))).ToArray();
		}

		public override void Update(System.TimeSpan timeSinceLastUpdate) { }

		public void Reset()
		{
			foreach(var r in this.GetAll<IResettable>())
			{
				r.Reset();
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			Shutter = null;
		}
	}
}
