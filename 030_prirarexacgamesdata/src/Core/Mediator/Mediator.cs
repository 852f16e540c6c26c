/*
 * Resolves interfaces to objects from the registrations in ObjectMappings. Creator mappings make a
 * new instance on every Create, while service mappings hold a Lazy that builds one shared instance
 * on the first GetService. Both paths go through CreateInstance, which fills marked interface
 * properties with this mediator or with other services and then runs the registered onCreated
 * callback. DestroyService disposes a service and registers its type again, so the next request
 * builds a fresh one.
 */
using Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Core.Mediator
{
    public class Mediator : IMediator
    {
        public Dictionary<Type, Action<object>> CreatorFunctions { get; private set; }
        public Dictionary<Type, Type> Creators { get; private set; } = new Dictionary<Type, Type>();
        public Dictionary<Type, Lazy<object>> Services { get; private set; } = new Dictionary<Type, Lazy<object>>();

        public Mediator(ObjectMappings objectMapper)
        {
            foreach (var mapping in objectMapper.Creators)
            {
                Register(mapping.Item1, mapping.Item2, false);
            }

            foreach (var mapping in objectMapper.Services)
            {
                Register(mapping.Item1, mapping.Item2, true);
            }

            // The dictionary is shared with the mappings object, not copied.
            CreatorFunctions = objectMapper.CreatorFunctions;
        }

        private object CreateInstance(Type interfaceType, Type objectType)
        {
            // Uses the concrete type's parameterless constructor.
            var instance = Activator.CreateInstance(objectType);
            var properties = instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in properties)
            {
                // Only public instance properties that carry MediatedService and have an interface
                // type are filled. Interfaces that are neither IMediator nor a registered service
                // are left unset.
                if (prop.GetCustomAttribute<MediatedService>() != null && prop.PropertyType.IsInterface)
                {
                    if (prop.PropertyType == typeof(IMediator) || Services.ContainsKey(prop.PropertyType))
                    {
                        var sType = prop.PropertyType;

                        object service = null;
                        if (sType == typeof(IMediator))
                        {
                            service = this;
                        }
                        else
                        {
                            // This may build that service now. Two services that inject each other
                            // would make Lazy re-enter its own factory, which Lazy rejects with
                            // InvalidOperationException.
                            service = GetService(sType);
                        }

                        if (service != null)
                        {
                            prop.SetValue(instance, service);
                        }
                    }
                }
            }

            // The indexer throws KeyNotFoundException when interfaceType has no entry.
            // ObjectMappings.Register adds one for each type it maps, even when the callback is
            // null.
            CreatorFunctions[interfaceType]?.Invoke(instance);
            return instance;
        }

        private void Register(Type interfaceType, Type objectType, bool isService)
        {
            // Dictionary.Add throws ArgumentException if this interface is already registered in
            // the same dictionary.
            if (isService)
            {
                Services.Add(interfaceType, new Lazy<object>(() => CreateInstance(interfaceType, objectType)));
            }
            else
            {
                Creators.Add(interfaceType, objectType);
            }
        }

        /// <summary>
        /// Checks whether a Service object has been instanced or not.
        /// </summary>
        public bool IsServiceAlive<T>()
        {
            // Throws KeyNotFoundException if T is not a registered service.
            return Services[typeof(T)].IsValueCreated;
        }

        private object GetService(Type interfaceType)
        {
            if (!Services.TryGetValue(interfaceType, out Lazy<object> objTypeMap))
            {
                throw new Exception($"{interfaceType} is not registered as a Service");
            }

            // Value creates the instance on first access and returns that same instance after.
            return Services.TryGetValue(interfaceType, out var serviceTuple) ? serviceTuple.Value : null;
        }

        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        private object Create(Type interfaceType)
        {
            if (!Creators.TryGetValue(interfaceType, out var objTypeMap))
            {
                throw new Exception($"{interfaceType} is not registered as a Creator");
            }

            var obj = CreateInstance(interfaceType, objTypeMap);
            return obj;
        }
        public T Create<T>()
        {
            return (T)Create(typeof(T));
        }

        public void DestroyService<T>()
        {
            if (!Services.ContainsKey(typeof(T)))
            {
                throw new ArgumentException("Given type does not exist in the IMediator", nameof(T));
            }

            // Reading Value builds the service first if it was never created, then disposes it.
            var destroyedObj = Services[typeof(T)].Value;
            (destroyedObj as IDisposable)?.Dispose();

            Services.Remove(typeof(T));
            // Registers the concrete type again with a new Lazy. Objects that already hold the old
            // instance keep the disposed one.
            Register(typeof(T), destroyedObj.GetType(), true);
        }
    }
}
