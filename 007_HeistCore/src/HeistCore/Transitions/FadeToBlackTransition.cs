using Core.Interfaces.Core;
using Core.Interfaces.Transitions;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

// ReSharper disable InconsistentNaming // Their names, not mine!

namespace HeistCore.Transitions
{
    /// <summary>Transition object that covers the whole screen in black as a transition.</summary>
    [Kraken.Core.GameLogic.ObjectTagAttribute("HeistCoreFadeToBlackTransition")]
    public class FadeToBlackTransition : Kraken.Core.GameLogic.CustomObject, ITransition
    {
        private readonly Sprite _BlackSprite;
        private readonly float _TransitionDurationInSeconds;
        private readonly Tweener _Tweener = new Tweener();
        private readonly System.Collections.Generic.List<ITransitionListener> _Listeners = new System.Collections.Generic.List<ITransitionListener>();

        /// <summary>
        ///     Create a new <see cref="FadeToBlackTransition" /> from the provided <paramref name="package" />. This package
        ///     is obtained from your assets as a ".package" text file.
        ///     The <see cref="ParsedPackage.Properties" /> collection must contain the following properties:
        ///     <ul>
        ///         <li>TotalDurationInSeconds as a <see cref="float" />.</li>
        ///     </ul>
        ///     And the <see cref="ParsedPackage.Objects" /> collection must contain the following named objects:
        ///     <ul>
        ///         <li>"{YOUROBJECTNAME}-Sprite" as a <see cref="Sprite" />: this is the black sprite.</li>
        ///     </ul>
        /// </summary>
        public FadeToBlackTransition(ParsedPackage package) : base(package)
        {
            _BlackSprite = Get<Sprite>( Name + "-Sprite" );
            _TransitionDurationInSeconds = GetValue<float>( "TotalDurationInSeconds" );
        }

        /// <summary>Start the transition.</summary>
        public void Start()
        {
            _BlackSprite.Alpha = 0f;
            _BlackSprite.Visible = true;

            _Tweener.Tween( _BlackSprite, new { Alpha = 1 }, _TransitionDurationInSeconds / 2f ).OnComplete( () =>
                {
                    OnCover();
                    _Tweener.Tween( _BlackSprite, new { Alpha = 0 }, _TransitionDurationInSeconds / 2f ).OnComplete( OnComplete );
                } );
        }

        /// <summary>Skip to end of the transition effect</summary>
        public void Skip()
        {
            _Tweener.TargetCancel( _BlackSprite );
            _BlackSprite.Alpha = 0;
            _BlackSprite.Visible = false;
            OnCover();
            OnComplete();
        }

        private void OnCover()
        {
            foreach ( var listener in _Listeners )
                listener.OnScreenCovered( this );
        }

        private void OnComplete()
        {
            foreach ( var listener in _Listeners )
                listener.OnTransitionComplete( this );
        }

        /// <summary>Register a new listener that will be notified throughout the use of this transition.</summary>
        /// <param name="listener">The class that will implement the <see cref="ITransitionListener" /> and be kept updated.</param>
        public void RegisterListener( ITransitionListener listener )
        {
            if ( !_Listeners.Contains( listener ) )
                _Listeners.Add( listener );
        }

        /// <summary>Deregister a listener from this transition.</summary>
        /// <param name="listener">The listener to be removed.</param>
        public void DeregisterListener( ITransitionListener listener )
        {
            if ( _Listeners.Contains( listener ) )
                _Listeners.Remove( listener );
        }

        /// <summary>Free all resources bound to this object.</summary>
        public override void Dispose()
        {
            base.Dispose();
            _Listeners.Clear();
            _Tweener.TargetCancel( _BlackSprite );
            _Tweener.Dispose();
        }

        /// <exclude />
        public override void Update( System.TimeSpan timeSinceLastUpdate )
        {
        }

        /// <summary>
        ///     Resets the transition so it is as it was on construction without reloading it, removing any serialised state
        ///     that is stored within
        /// </summary>
        public void Reset()
        {
            _Tweener.TargetCancel( _BlackSprite );
            _BlackSprite.Alpha = 0;
            _BlackSprite.Visible = false;
        }
    }
}
