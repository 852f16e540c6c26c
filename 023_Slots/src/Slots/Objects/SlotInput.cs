/*
 * Holds a single settable flag saying whether slot input is enabled.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Slots.Web;

namespace Slots.Objects
{
	public class SlotInput : ISlotInput
	{
		public bool InputEnabled { get; set; }
	}
}
