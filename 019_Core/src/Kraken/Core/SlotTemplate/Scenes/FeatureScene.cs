/*
 * Base for a feature scene loaded by layout name, with abstract transition-in, result-animation
 * and transition-out steps that report completion through callbacks.
 */
using System;
using Kraken.Core.Layout;

namespace Kraken.Core.SlotTemplate.Scenes
{
    public abstract class FeatureScene : Scene
    {
        #region Constructors

        protected FeatureScene(string xmlReferenceName) : base(xmlReferenceName, true, false)
        {
            // A null reference name becomes an empty Name.
            Name = xmlReferenceName ?? "";
        }

        #endregion

        #region Base Method Overrides

        #region Abstract Methods

        public abstract void TransitionIn(Action onComplete = null);
        public abstract void AnimateResult(Action onComplete);
        public abstract void TransitionOut(Action onComplete = null);
        public abstract override void Update(TimeSpan timeSinceLastUpdate);

        #endregion

        /// <summary>
        /// Sealed, so subclasses cannot change how Name maps to the base scene name.
        /// </summary>
        public sealed override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        #endregion
    }
}
