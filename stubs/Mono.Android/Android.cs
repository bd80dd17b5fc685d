// Stand-in for Xamarin.Android's Mono.Android assembly: the smaller namespaces of Android and Java.
using System;

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string uriString;

		Uri (string uriString)
		{
			this.uriString = uriString;
		}

		public static Uri Parse (string uriString) => new Uri (uriString);

		public override string ToString () => uriString;
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File (System.Environment.GetEnvironmentVariable ("EXTERNAL_STORAGE"));
	}
}

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		// The app's ids in Resource.cs are final already: nothing to update.
		public static void UpdateIdValues ()
		{
		}
	}
}

namespace Android.Util
{
	public static class Log
	{
		// As logcat shows it.
		public static void Info (string tag, string msg) => Console.WriteLine ("I/" + tag + ": " + msg);
	}
}

namespace Android.Views
{
	public enum Keycode
	{
		Back = 4,
	}

	public enum KeyEventActions
	{
		Down = 0,
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public class View : Java.Lang.Object
	{
		public event EventHandler Click;

		public bool PerformClick ()
		{
			Click?.Invoke (this, EventArgs.Empty);
			return Click != null;
		}
	}
}

namespace Android.Widget
{
	public class ImageButton : Android.Views.View
	{
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		readonly string path;

		public File (string path)
		{
			this.path = path;
		}

		public override string ToString () => path;
	}
}

namespace Java.Lang
{
	/// <summary>
	/// The library's Java.Lang.Object also holds a handle to its Java peer and is disposable; this
	/// stub has neither.
	/// </summary>
	public class Object
	{
	}

	public interface IRunnable
	{
		void Run ();
	}
}

namespace Java.Interop
{
	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
	}
}
