// Stands in for Mono.Android's Android.App.AlertDialog and its Builder: nothing is shown; a shown
// dialog keeps its texts and button handlers, is recorded in ShownDialogs and printed with its buttons
// numbered in the order they were set, and a button can be pressed (the host's `dialog N`).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
	public class AlertDialog
	{
		/// <summary>Every dialog shown so far, in order.</summary>
		public static readonly List<AlertDialog> ShownDialogs = new List<AlertDialog>();

		readonly Dictionary<DialogButtonType, EventHandler<DialogClickEventArgs>> _Handlers;

		AlertDialog(Builder builder)
		{
			Title = builder._Title;
			Message = builder._Message;
			Cancelable = builder._Cancelable;
			ButtonTexts = new Dictionary<DialogButtonType, string>(builder._Texts);
			_Handlers = new Dictionary<DialogButtonType, EventHandler<DialogClickEventArgs>>(builder._Handlers);
		}

		public string Title { get; }
		public string Message { get; }
		public bool Cancelable { get; }
		public Dictionary<DialogButtonType, string> ButtonTexts { get; }
		public bool IsShowing { get; private set; }

		/// <summary>Host call: the user presses a button; the dialog closes and the button's handler runs.</summary>
		/// <summary>Host call: the user presses the dialog's button of that number (1 for the first set).</summary>
		public void Click(int number) => Click(new List<DialogButtonType>(ButtonTexts.Keys)[number - 1]);

		public void Click(DialogButtonType which)
		{
			IsShowing = false;
			if (_Handlers.TryGetValue(which, out var handler))
				handler?.Invoke(this, new DialogClickEventArgs(which));
		}

		public class Builder
		{
			internal string _Title;
			internal string _Message;
			internal bool _Cancelable = true;
			internal readonly Dictionary<DialogButtonType, string> _Texts = new Dictionary<DialogButtonType, string>();
			internal readonly Dictionary<DialogButtonType, EventHandler<DialogClickEventArgs>> _Handlers = new Dictionary<DialogButtonType, EventHandler<DialogClickEventArgs>>();

			public Builder(Context context, int themeResId)
			{
			}

			public Builder SetTitle(string title)
			{
				_Title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				_Message = message;
				return this;
			}

			public Builder SetCancelable(bool cancelable)
			{
				_Cancelable = cancelable;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);

			Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				_Texts[which] = text;
				_Handlers[which] = handler;
				return this;
			}

			public AlertDialog Show()
			{
				var dialog = new AlertDialog(this) { IsShowing = true };
				ShownDialogs.Add(dialog);
				var line = new System.Text.StringBuilder("dialog: " + dialog.Title + ": " + dialog.Message);
				int number = 1;
				foreach (var text in dialog.ButtonTexts.Values) line.Append(" [").Append(number++).Append("] ").Append(text);
				Console.WriteLine(line);
				return dialog;
			}
		}
	}
}
