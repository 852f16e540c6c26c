// Stands in for Mono.Android's Android.Views.LayoutInflater. On Android, aapt compiles the layout files
// and the Resource ids; here a layout is read from the app assembly's embedded resource named
// "...layout.<name>.xml" (or .axml), where <name> is the Resource.Layout field holding the id, and
// each element becomes a view of that class (Android.Widget/Views/Webkit, or a full .NET type name)
// with its android:id (looked up in Resource.Id), layout_width/height and visibility.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		readonly Context _Context;
		readonly Assembly _App;

		LayoutInflater(Context context)
		{
			_Context = context;
			_App = context.GetType().Assembly;
		}

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root)
		{
			var name = ResourceFields("Layout").First(f => (int)f.GetValue(null) == resource).Name;
			var resourceName = _App.GetManifestResourceNames().First(n =>
				("." + n.Replace('/', '.').Replace('\\', '.')).EndsWith(".layout." + name + ".xml", StringComparison.OrdinalIgnoreCase) ||
				("." + n.Replace('/', '.').Replace('\\', '.')).EndsWith(".layout." + name + ".axml", StringComparison.OrdinalIgnoreCase));

			XElement layout;
			using (var stream = _App.GetManifestResourceStream(resourceName))
				layout = XElement.Load(stream);

			var view = Create(layout, root);
			if (root == null)
				return view;

			root.AddView(view);
			return root;
		}

		View Create(XElement element, ViewGroup parent)
		{
			// Passing a null attribute set means the view never receives attributes other than id,
			// size and visibility (text, margins and the like), whereas Android hands the view all
			// of them.
			var view = (View)Activator.CreateInstance(FindViewType(element.Name.LocalName), _Context, (IAttributeSet)null);

			var id = (string)element.Attribute(AndroidNs + "id");
			if (id != null)
			{
				var idName = id.Substring(id.IndexOf('/') + 1);
				view.Id = (int)ResourceFields("Id").First(f => f.Name == idName).GetValue(null);
			}

			var width = Size((string)element.Attribute(AndroidNs + "layout_width"));
			var height = Size((string)element.Attribute(AndroidNs + "layout_height"));
			view.LayoutParameters = parent is RelativeLayout
				? new RelativeLayout.LayoutParams(width, height)
				: new ViewGroup.LayoutParams(width, height);

			var visibility = (string)element.Attribute(AndroidNs + "visibility");
			if (visibility != null)
				view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

			foreach (var child in element.Elements())
				((ViewGroup)view).AddView(Create(child, (ViewGroup)view));

			return view;
		}

		FieldInfo[] ResourceFields(string kind)
		{
			return _App.GetTypes()
				.Where(t => t.Name == "Resource" && t.GetNestedType(kind) != null)
				.SelectMany(t => t.GetNestedType(kind).GetFields(BindingFlags.Public | BindingFlags.Static))
				.Where(f => f.FieldType == typeof(int))
				.ToArray();
		}

		Type FindViewType(string name)
		{
			if (name.Contains('.'))
			{
				return new[] { _App }.Concat(AppDomain.CurrentDomain.GetAssemblies())
					.Select(a => a.GetType(name, false, true))
					.First(t => t != null);
			}

			return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }
				.Select(ns => typeof(View).Assembly.GetType(ns + name))
				.First(t => t != null);
		}

		static int Size(string value)
		{
			switch (value)
			{
				// A missing layout_width or layout_height becomes wrap_content here, whereas
				// Android throws.
				case null:
				case "wrap_content":
					return ViewGroup.LayoutParams.WrapContent;
				case "match_parent":
				case "fill_parent":
					return ViewGroup.LayoutParams.MatchParent;
				default:
					// Units are dropped: "16dp" gives 16, where Android scales dp by the screen's
					// density.
					return int.Parse(new string(value.TakeWhile(char.IsDigit).ToArray()));
			}
		}
	}
}
