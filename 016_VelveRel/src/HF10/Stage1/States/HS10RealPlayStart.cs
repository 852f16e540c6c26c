/*
 * A pass-through step that ends as soon as it is entered.
 */
using HeistCore.States;

namespace HF10.Stage1.States
{
	public class HS10RealPlayStart : HeistState
	{
		public HS10RealPlayStart()
			: base("HS10RealPlayStart")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			EndState = true;
		}
	}
}
