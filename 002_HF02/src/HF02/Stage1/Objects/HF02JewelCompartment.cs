/*
 * Connects one compartment's glass and jewels by listening to both. Smashing the glass activates
 * every jewel. Each collected jewel is passed on to compartment listeners with its value and
 * position, and the collect sound plays. Once all jewels are collected, listeners also get
 * CompartmentEmpty. Activate only enables glass input, and Deactivate disables both glass input
 * and the jewels. Dispose removes the listener registrations made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HF02.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF02.Stage1.Objects
{
	[ObjectTag("HF02JewelCompartment")]
	public class HF02JewelCompartment : CustomObject, ICompartment, IJewelListener, IGlassListener
	{
		public List<IJewel> Jewels { get; set; }
		public IGlass Glass {get;}
		private readonly ISoundEffect _CollectSound;

		public HF02JewelCompartment(ParsedPackage package) : base(package)
		{
			Jewels = GetAll<IJewel>();
			foreach(var j in Jewels)
			{
				j.RegisterListener(this);
			}

			Glass = Get<IGlass>();
			Glass.RegisterListener(this);

			// The effect is found by the compartment's own name with -Collect appended.
			_CollectSound = Get<ISoundEffect>(Name + "-Collect");
		}

		public override void Dispose()
		{
			base.Dispose();
			foreach(var j in Jewels)
			{
				j.DeregisterListener(this);
			}
			Glass.DeregisterListener(this);
		}

		public List<ICompartmentListener> Listeners {get;} = new List<ICompartmentListener>();

		public void RegisterListener(ICompartmentListener listener)
		{
			Listeners.Add(listener);
		}

		public void DeregisterListener(ICompartmentListener listener)
		{
			Listeners.Remove(listener);
		}


#region Main

		public override void Update(TimeSpan timeSinceLastUpdate) { }

#endregion

		public void SetGlassBreakLimit(int hitsToBreakGlass)
		{
			Glass.HitsToBreak = hitsToBreakGlass;
		}

		public void SetHitBoxSize(Vector2 minHitBoxSize)
		{
			foreach(var j in Jewels) j.SetHitBoxSize(minHitBoxSize);
		}

		public void Activate()
		{
			Glass.InputEnabled = true;
		}

		public void Deactivate()
		{
			Glass.InputEnabled = false;
			// Activate does not turn jewels back on; only OnSmashed does.
			foreach(var j in Jewels)j.Active = false;
		}

		public bool IsEmpty()
		{
			return Jewels.All(s => s.Collected);
		}

		public void OnCrack()
		{
		}

		public void OnSmashed()
		{
			foreach(var j in Jewels) j.Active = true;
		}

		public void Collected(long value, Vector2 position)
		{
			foreach(var c in Listeners)
			{
				c.JewelCollected(value, position);
			}

			_CollectSound.Play();

			// Check for completion
				if(Jewels.TrueForAll(c => c.Collected)) Empty();
		}

		public void Empty()
		{
			foreach(var c in Listeners)
			{
				c.CompartmentEmpty();
			}
		}

		public void Reset()
		{
			// Resets every resettable child, including the glass and jewels if GetAll returns
			// them.
			foreach(var r in GetAll<IResettable>())
			{
				r.Reset();
			}
		}
	}
}
