/*
 * Pass-through state named "HF01Intro" that ends as soon as it is entered.
 */
using HeistCore.States;

namespace HF01.Stage1.States
{
    public class HF01RealPlayStart : HeistState
    {
        public HF01RealPlayStart() : base("HF01Intro")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();
            EndState = true;
        }
    }
}
