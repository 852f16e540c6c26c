// Stands in for Mono.Android's Android.App.Application: the app-wide context, with the activity
// lifecycle callbacks that the activities' lifecycle methods report to.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public class Application : Context
	{
		static Context _Context = new Context();

		readonly List<IActivityLifecycleCallbacks> _Callbacks = new List<IActivityLifecycleCallbacks>();

		public Application(IntPtr javaReference, JniHandleOwnership transfer)
		{
			_Context = this;
		}

		/// <summary>The app's context: the Application once one is made, a plain Context before.</summary>
		public static Context Context => _Context;

		public virtual void OnCreate()
		{
		}

		public virtual void OnTerminate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			_Callbacks.Add(callback);
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			_Callbacks.Remove(callback);
		}

		internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
		{
			if (_Context is Application application)
			{
				foreach (var callback in application._Callbacks.ToArray())
					call(callback);
			}
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityDestroyed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityStarted(Activity activity);
			void OnActivityStopped(Activity activity);
		}
	}
}
