using System;
using System.Collections.Generic;
using Core.Interfaces;

namespace Core
{
    /// <summary>
    /// The object mapping that are used to create interface objects
    /// </summary>
    public sealed class ObjectMappings
    {
        /// <summary>
        /// Registers a new object to its interface in the IMediator
        /// </summary>
        /// <param name="singleInstance">Set true, this object will always return the same instance of the object by the IMediator</param>
        /// <param name="onCreated">Function that will be called after the obj has been created</param>
        public void Register<T, TU>(bool singleInstance, Action<TU> onCreated = null) where TU : T
        {
            // Wraps the typed callback so it can be stored as Action<object>. The cast assumes the
            // object passed in is a TU. A null onCreated still gives a wrapper, one that does
            // nothing.
            Action<object> action = s =>
            {
                onCreated?.Invoke((TU) s);
            };
            Register(typeof(T), typeof(TU), singleInstance, action);
        }

        /// <summary>
        /// Registers a new object to its interface in the IMediator
        /// </summary>
        /// <param name="singleInstance">Set true, this object will always return the same instance of the object by the IMediator</param>
        /// <param name="onCreated">Function that will be called after the obj has been created</param>
        public void Register(Type interfaceType, Type objectType, bool singleInstance, Action<object> onCreated = null)
        {
            // Services hold types that are created once and shared. Creators hold types that are
            // created fresh for each request.
            if (singleInstance)
            {
                Services.Add(new Tuple<Type, Type>(interfaceType, objectType));
            }
            else
            {
                Creators.Add (new Tuple<Type, Type>(interfaceType, objectType));
            }

            // Each interface type may be registered only once. A second Register for it throws
            // ArgumentException here. onCreated may be stored as null by this overload.
            CreatorFunctions.Add(interfaceType, onCreated);
        }

        public List<Tuple<Type, Type>> Creators { get; private set; } = new List<Tuple<Type, Type>>();
        public List<Tuple<Type, Type>> Services { get; private set; } = new List<Tuple<Type, Type>>();
        public Dictionary<Type, Action<object>> CreatorFunctions { get; private set; } = new Dictionary<Type, Action<object>>();

    }
}
