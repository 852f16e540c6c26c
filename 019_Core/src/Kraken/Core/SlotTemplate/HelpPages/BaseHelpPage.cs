/*
 * Scene for one help page, whose layout XML must hold a container named after the page reference
 * plus "_Cont"; the constructor throws if it is absent. Every Sprite the scene references gets the
 * given clip bounds with clipping turned on, so page content sliding past the help area is cut
 * off. StakeChangedTo is an empty hook for subclasses.
 */
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using OpenTK;
using System;
using System.Linq;

namespace Kraken.Core.SlotTemplate.HelpPages
{
    public class BaseHelpPage : Scene
    {
        public readonly Container PageContainer;

        public BaseHelpPage(string xmlRef, Vector4 clipper)
            : base(xmlRef)
        {
            PageContainer = Container.GetContainerByName(xmlRef + "_Cont");
            if (PageContainer == null)
            {
                throw new NullReferenceException("There needs to be a Container named \"" + Name + "_Cont\" inside of the \"" + Name + "\" XML");
            }
            SetClipper(clipper);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public virtual void StakeChangedTo(Currency newStake) { }

        public void SetClipper(Vector4 clipperBounds)
        {
            foreach (Sprite sprite in _SceneDescriptorGameObjectReference.Values.OfType<Sprite>())
            {
                sprite.SetClipperBounds(clipperBounds);
                sprite.SetClipperState(true);
            }
        }
    }
}
