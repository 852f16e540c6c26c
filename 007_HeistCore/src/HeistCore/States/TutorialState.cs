using Core.Interfaces.Heist.States;

namespace HeistCore.States
{
    /// <inheritdoc cref="ITutorialState" />
    public class TutorialState : HeistState, ITutorialState
    {
        /// <inheritdoc />
        public TutorialState( string name ) : base( name )
        {
        }
    }
}
