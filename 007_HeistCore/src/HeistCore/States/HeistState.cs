using System.Linq;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace HeistCore.States
{
    /// <inheritdoc cref="IHeistState" />
    public class HeistState : BaseState, IHeistState
    {
        /// <inheritdoc />
        public HeistState( string name ) : base( name )
        {
        }

        /// <summary>The scenario this state belongs to.</summary>
        protected IHeistScenario<IHeistModel> Scenario { get; private set; }

        /// <summary>The heist UI available to this state.</summary>
        protected IHeistUI HeistUI { get; set; }

        /// <inheritdoc />
        protected virtual T GetModel<T>() where T : IHeistModel => (T) Scenario.Model;

        /// <inheritdoc />
        protected virtual T GetScene<T>( string name = null ) where T : Kraken.Core.Layout.Scene =>
            (T) Scenario.ActiveScenes.First( s => s.Value.GetType() == typeof ( T ) && name == null || s.Key.Equals( name ) ).Value;

        /// <inheritdoc />
        protected virtual T GetUIComponent<T>( string name = null ) where T : IHFUIComponent => HeistUI.Get<T>( name );

        /// <inheritdoc />
        public void SetScenario( IHeistScenario<IHeistModel> scenario ) => Scenario = scenario;

        /// <inheritdoc />
        public void SetHeistUI( IHeistUI heistUI ) => HeistUI = heistUI;
    }
}
