/*
 * Loads the buildings popup scene for one town, named by prefixing the town string, and drives it
 * through two popup animators found in that scene by town-prefixed names. The constructor throws
 * BadLayoutXML if either animator is missing, then initialises both with the scene's descriptor
 * object and makes the scene visible. AnimateIn starts the display animation, AnimateOut swaps it
 * for the dismiss animation, and Stop and Dispose halt both.
 */
using System;
using Core.Common;
using Core.Interfaces.UI.Popups.Animators;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace WorldMap.Scenes
{
    public sealed class WorldMapPopupBuildingsScene : Scene
    {
        private readonly IPopupAnimator _DisplayAnimator;
        private readonly IPopupAnimator _DismissAnimator;

        /// <summary>
        /// For town "Harbor" the scene is "HarborWorldMapBuildings" and the animators are
        /// "HarborBuildingDisplayAnimator" and "HarborBuildingDismissAnimator".
        /// </summary>
        public WorldMapPopupBuildingsScene(string town) : base($"{town}WorldMapBuildings")
        {
            // The explicit cast throws InvalidCastException if the object is not an
            // IPopupAnimator; the null check only covers a missing object.
            _DisplayAnimator = (IPopupAnimator)GetObjectFromScene($"{town}BuildingDisplayAnimator");
            if (_DisplayAnimator == null)
            {
                throw new BadLayoutXML($"{town}WorldMapBuildings needs an {nameof(IPopupAnimator)} provided called \"{town}BuildingDisplayAnimator\"");
            }
            _DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

            _DismissAnimator = (IPopupAnimator)GetObjectFromScene($"{town}BuildingDismissAnimator");
            if (_DismissAnimator == null)
            {
                throw new BadLayoutXML($"{town}WorldMapBuildings needs an {nameof(IPopupAnimator)} provided called \"{town}BuildingDismissAnimator\"");
            }
            _DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);
            Visible = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void AnimateIn()
        {
            _DisplayAnimator.Start();
        }

        public void AnimateOut()
        {
            // Display is stopped first so the two animators never run at the same time.
            _DisplayAnimator.Stop();
            _DismissAnimator.Start();
        }

        public void Stop()
        {
            _DisplayAnimator.Stop();
            _DismissAnimator.Stop();
        }

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        public void OnAnimationComplete()
        {
        }

    }
}
