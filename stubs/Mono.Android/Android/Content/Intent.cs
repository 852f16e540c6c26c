// Stands in for Mono.Android's Android.Content.Intent: an action request that keeps what it was given.
using System.Collections.Generic;

namespace Android.Content
{
	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraText = "android.intent.extra.TEXT";

		readonly Dictionary<string, string> _Extras = new Dictionary<string, string>();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; private set; }
		public string Type { get; private set; }
		public Android.Net.Uri Data { get; private set; }
		public string Package { get; private set; }

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		/// <summary>As on Android, setting the type clears the data.</summary>
		public Intent SetType(string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		/// <summary>As on Android, setting the data clears the type.</summary>
		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			Type = null;
			return this;
		}

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			_Extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name) => _Extras.TryGetValue(name, out var value) ? value : null;

		/// <summary>What the intent asks for, as the host prints it: its action, data, type, package and extras.</summary>
		public override string ToString()
		{
			var text = new System.Text.StringBuilder(Action ?? "(no action)");
			if (Data != null) text.Append(" data ").Append(Data);
			if (Type != null) text.Append(" type ").Append(Type);
			if (Package != null) text.Append(" package ").Append(Package);
			foreach (var extra in _Extras) text.Append(' ').Append(extra.Key).Append(" \"").Append(extra.Value).Append('"');
			return text.ToString();
		}
	}
}
