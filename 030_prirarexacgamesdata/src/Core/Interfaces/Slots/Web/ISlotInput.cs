/*
 * Read-write flag that turns slot input on or off.
 */
namespace Core.Interfaces.Slots.Web
{
    public interface ISlotInput
    {
        bool InputEnabled { get; set; }
    }
}
