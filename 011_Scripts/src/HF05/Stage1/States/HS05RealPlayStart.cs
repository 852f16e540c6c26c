/*
 * A pass-through state that ends as soon as it is entered, doing nothing beyond the base entry
 * logic.
 */
using HeistCore.States;
using HF05.Stage1.Objects;
using Kraken.Core.Events;

namespace HF05.Stage1.States
{
    public class HS05RealPlayStart : HeistState
    {
        public HS05RealPlayStart() : base("HS05RealPlayStart")
        {
        }
    
        protected override void OnEnter()
        {
            base.OnEnter();
            EndState = true;
        }
    }
}
