// Stands in for Mono.Android's Android.App.Activity: a screen of the app. Nothing is shown; the host
// (or a test) drives the lifecycle through the Perform* calls, the content view is inflated from the
// app's layout resources and its views hold their state.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		View _ContentView;

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
		}

		protected virtual void OnResume()
		{
			Application.Dispatch(c => c.OnActivityResumed(this));
		}

		protected virtual void OnPause()
		{
			Application.Dispatch(c => c.OnActivityPaused(this));
		}

		protected virtual void OnDestroy()
		{
			Application.Dispatch(c => c.OnActivityDestroyed(this));
		}

		/// <summary>Host call: Android creates the activity.</summary>
		public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

		/// <summary>Host call: the activity comes to the front.</summary>
		public void PerformResume() => OnResume();

		/// <summary>Host call: the activity leaves the front.</summary>
		public void PerformPause() => OnPause();

		/// <summary>Host call: the activity is finished.</summary>
		public void PerformDestroy() => OnDestroy();

		public virtual void SetContentView(int layoutResID)
		{
			SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
		}

		public virtual void SetContentView(View view)
		{
			_ContentView = view;
		}

		public View FindViewById(int id) => _ContentView?.FindViewTraversal(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		/// <summary>There is no separate UI thread here: the action runs at once.</summary>
		public void RunOnUiThread(Action action)
		{
			action();
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			ThrowIfNotInstalled(intent);
			StartedIntents.Add(intent);
			Console.WriteLine("intent: " + intent + " (for result " + requestCode + ")");
		}

		public virtual bool OnTouchEvent(MotionEvent e) => false;
	}
}
