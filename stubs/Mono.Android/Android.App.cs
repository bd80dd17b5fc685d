// Stand-in for Xamarin.Android's Mono.Android assembly: Android.App, and the device's part (Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Application : Context
	{
		public static Context Context { get; internal set; }
	}

	public class Activity : Context
	{
		readonly Dictionary<int, View> views = new Dictionary<int, View> ();

		public Intent Intent { get; set; }

		protected internal virtual void OnCreate (Bundle savedInstanceState) { }
		protected internal virtual void OnPause () { }
		protected internal virtual void OnResume () { }

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			Finish ();
			return true;
		}

		/// <summary>
		/// Finishing here only removes the activity from the screen list, unlike Android, where a
		/// finishing activity goes through onPause, onStop and onDestroy and the one below it is
		/// resumed.
		/// </summary>
		public void Finish () => Device.Screen.Remove (this);

		// Inflates Resources/layout/NAME.axml, NAME being the app's Resource.Layout field that holds the id.
		public void SetContentView (int layoutResID)
		{
			Type resource = GetType ().Assembly.GetTypes ().First (t => t.Name == "Resource" && !t.IsNested);
			string name = resource.GetNestedType ("Layout").GetFields ().First (f => (int)f.GetValue (null) == layoutResID).Name;
			Type ids = resource.GetNestedType ("Id");
			XNamespace android = "http://schemas.android.com/apk/res/android";
			views.Clear ();
			foreach (XElement element in XDocument.Load (Path.Combine (AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Descendants ()) {
				string id = (string)element.Attribute (android + "id");
				// Only elements that declare a new id with @+id/ get a view here, and every tag
				// other than WebView and ImageButton becomes a plain View, unlike Android's
				// inflater, which builds each element's own class.
				if (id == null || !id.StartsWith ("@+id/"))
					continue;
				View view = element.Name.LocalName == "WebView" ? new WebView () : element.Name.LocalName == "ImageButton" ? new ImageButton () : new View ();
				views [(int)ids.GetField (id.Substring (5)).GetValue (null)] = view;
			}
		}

		public T FindViewById<T> (int id) where T : View => views.TryGetValue (id, out View view) ? (T)view : null;
	}

	// Not in Mono.Android: the device's part, which the launcher and the tests play.
	public static class Device
	{
		public static readonly List<Activity> Screen = new List<Activity> ();
		public static readonly List<Intent> SentOut = new List<Intent> ();

		public static Activity Top => Screen.LastOrDefault ();

		// Starts the app's main activity with FOLDER/files as its files folder and FOLDER/sdcard as external storage.
		public static void Launch (Assembly app, string folder)
		{
			Screen.Clear ();
			SentOut.Clear ();
			System.Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", Directory.CreateDirectory (Path.Combine (folder, "files")).FullName);
			System.Environment.SetEnvironmentVariable ("EXTERNAL_STORAGE", Directory.CreateDirectory (Path.Combine (folder, "sdcard")).FullName);
			Application.Context = new Application ();
			Type main = app.GetTypes ().First (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
			Application.Context.StartActivity (new Intent (Application.Context, main));
		}

		public static bool Back () => Top.OnKeyDown (Keycode.Back, new KeyEvent (KeyEventActions.Down, Keycode.Back));
		public static void Pause () => Top.OnPause ();
		public static void Resume () => Top.OnResume ();
	}
}
