/*
 * Makes unique callback-group names from a new GUID. The name can be prefixed with a game state's
 * name or a nameable's name plus "-Callbacks-", so each call returns a different group.
 */
using System;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Interfaces;

namespace Core.Common.Helper
{
    public static class CallbackGroup
    {
        public static string Create()
        {
            return Guid.NewGuid().ToString();
        }

        public static string Create(GameState state)
        {
            return state.StateName + "-Callbacks-" + Guid.NewGuid();
        }

        public static string Create(INameable nameable)
        {
            return nameable.Name + "-Callbacks-" + Guid.NewGuid();
        }
    }
}
