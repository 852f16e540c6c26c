using System;
using System.Collections.Generic;
using System.Reflection;

namespace CopsWorldTour.Tests.Lobby
{
	/// <summary>
	/// Stands in for any interface around the slot (mediator, server, top bar, web messenger): every call is logged as
	/// "Interface.Method" with its arguments and answered by the world's answer for it, else with the world's object for
	/// the return type (one per interface, made on first use), else with the default value
	/// </summary>
	public class SlotFake : DispatchProxy
	{
		public sealed class World
		{
			public readonly List<(string Call, object[] Args)> Calls = new List<(string, object[])>();
			public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
			public readonly Dictionary<Type, object> Objects = new Dictionary<Type, object>();

			public T Get<T>() => (T)Get(typeof(T));

			private object Get(Type type)
			{
				if (!Objects.TryGetValue(type, out object obj))
				{
					// DispatchProxy.Create takes no arguments, so the world is set on the proxy
					// after it is made.
					obj = Create(type, typeof(SlotFake));
					((SlotFake)obj)._World = this;
					// The fake is cached, so each interface has one object and repeated calls
					// reach the same fake.
					Objects[type] = obj;
				}
				return obj;
			}

			internal object Answer(MethodInfo method, object[] args)
			{
				// Calls are keyed by the interface that declares the method, so an inherited
				// method is logged under its base interface.
				string call = method.DeclaringType.Name + "." + method.Name;
				Calls.Add((call, args));
				if (Answers.TryGetValue(call, out var answer)) return answer(args);
				// An interface result is another fake of the same world, so calls through it are
				// logged too.
				if (method.ReturnType.IsInterface) return Get(method.ReturnType);
				// Value types get their default instance; void and reference types get null.
				return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
			}
		}

		private World _World;

		protected override object Invoke(MethodInfo targetMethod, object[] args) => _World.Answer(targetMethod, args);
	}
}
