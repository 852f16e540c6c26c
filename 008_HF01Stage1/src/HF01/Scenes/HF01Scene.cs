/*
 * Sets up the post office scene from its loaded objects: every parcel is registered with the first
 * parcel sequencer found and then hidden, and the value creator is looked up. Intro drops the
 * parcels in random, staggered order on the scene's own Tweener, which is disposed with the scene.
 * Reset forwards to every resettable scene object.
 */
using System;
using System.Linq;
using HeistCore.Interfaces.WinDisplay;
using HF01.Stage1.Interfaces;
using HF01.Stage1.Interfaces.Parcel;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using Core.Interfaces.Core;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;

namespace HF01.Scenes
{
    public class HF01Scene : Scene, IResettable
    {
        private readonly Tweener _Tweener;
        
        public IParcelSequencer ParcelSequencer { get; private set; }
        /// <summary>
        /// Re-queries the scene on every access, so each read builds a fresh array.
        /// </summary>
        public IParcel[] Parcels => GetObjectsFromScene<GameObject>().OfType<HF01.Stage1.Interfaces.Parcel.IParcel>().ToArray();
        public IValueCreator ValueCreator { get; private set; }
        
        public HF01Scene() : base("HF01PostOfficeScene", true, false)
        {
            ParcelSequencer = GetObjectsFromScene<GameObject>().OfType<IParcelSequencer>().First();
            foreach(var parcel in Parcels)
            {
                ParcelSequencer.RegsiterParcel(parcel);
                ((HF01.Stage1.Interfaces.Parcel.IParcel)parcel).Visible = false;
            }

            ValueCreator = GetObjectsFromScene<GameObject>().OfType<IValueCreator>().First();
            
            _Tweener = new Tweener(true);
        }

        public void Intro(Action introComplete)
        {
            var moveBy = new OpenTK.Vector2(0, 1000);
            var parcelCopy = UsefulThings.Shuffle(Parcels.ToList(), new Random()).ToArray();
            var dropped = parcelCopy.Length;
            for (var i = 0; i < parcelCopy.Length; i++)
            {
                // Copied so each closure keeps its own index, because the for variable is shared
                // across iterations.
                var index = i;
                // Start delays are i times 0.082 s: four parcels begin at 0, 0.082, 0.164 and
                // 0.246 s.
                _Tweener.Timer(i * 0.082f, 0f).OnComplete(() => parcelCopy[index].DropIn(moveBy, () =>
                {
                    // Counts down finished drops. introComplete runs once, after the last drop,
                    // and never runs if there are no parcels.
                    --dropped;
                    if (dropped == 0)
                        introComplete();
                }));
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        
        public void Reset()
        {
            foreach (var resettable in GetObjectsFromScene<GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
           _Tweener.Dispose(); 
        }
    }
}
