/*
 * Groups the enums that name the shopkeeper's possible states and its two movement behaviours,
 * walking or crouching.
 */
namespace HF10.Stage1.Data
{
    public static class ShopKeeperData
    {
        public enum State
        {
            ALERT,
            LEAVING,
            OFFSCREEN,
            PEEKING,
            RETURNING,
            CROUCHING,
            CROUCHED,
            PEEKCROUCHING,
            STANDING
        }

        public enum Behaviour
        {
            WALK,
            CROUCH
        }
    }
}
