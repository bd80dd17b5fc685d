// Stand-in for Xamarin.Android's Mono.Android assembly: Android.Content.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.Res;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
	}

	public class Context : Java.Lang.Object
	{
		public AssetManager Assets { get; } = new AssetManager ();

		// An intent that names an activity starts it on top of the screen; any other is for another app, and there is none here.
		public virtual void StartActivity (Intent intent)
		{
			// An intent that no app handles is logged and recorded in this stub, unlike Android,
			// where StartActivity throws ActivityNotFoundException.
			if (intent.Component == null) {
				Android.Util.Log.Info ("ActivityManager", "No app here for " + intent);
				Device.SentOut.Add (intent);
				return;
			}
			var activity = (Activity)Activator.CreateInstance (intent.Component);
			activity.Intent = intent;
			Device.Screen.Add (activity);
			// Unlike Android, the activity is created at once and receives only OnCreate, with no
			// OnResume after it.
			activity.OnCreate (null);
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";

		readonly Dictionary<string, string> extras = new Dictionary<string, string> ();

		public Intent (string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent (Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; }
		public Android.Net.Uri Data { get; }
		public Type Component { get; }
		public ActivityFlags Flags { get; private set; }

		public Intent AddFlags (ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra (string name, string value)
		{
			extras [name] = value;
			return this;
		}

		public string GetStringExtra (string name) => extras.TryGetValue (name, out string value) ? value : null;

		public override string ToString () => "Intent { act=" + Action + " dat=" + Data + " flg=0x" + ((int)Flags).ToString ("x") + " }";
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Portrait = 1,
	}
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		public Stream Open (string fileName) => File.OpenRead (Path.Combine (AppContext.BaseDirectory, "Assets", fileName));
	}
}
