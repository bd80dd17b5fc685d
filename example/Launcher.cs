// Launches the app on the Mono.Android stand-in with the folder DEVICE as the phone's storage, then plays
// what the user and the page do, one a line on standard input (see the README).
using System;
using Android.App;
using Android.Views;
using Android.Webkit;
using Webkit;

class Launcher
{
	/// <summary>
	/// Counts the intents in Device.SentOut already printed, so that Show prints each one once.
	/// </summary>
	static int sent;

	static void Main (string[] args)
	{
		Device.Launch (typeof (MainClass).Assembly, args [0]);
		Show ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// With a count of 2, only the first space splits: "js {"func": "log"}" gives "js" and
			// the whole rest, spaces kept.
			string[] words = line.Split (' ', 2);
			string text = words.Length > 1 ? words [1] : "";
			switch (words [0]) {
			case "js": WebViewOnTop ().CallScript ("Android", "callC", text); break;
			case "tap": WebViewOnTop ().Tap (text); break;
			case "console": WebViewOnTop ().Console (text, 1); break;
			// The argument is a field name of Resource.Id, such as "click backButton".
			case "click": Device.Top.FindViewById<View> ((int)typeof (Resource.Id).GetField (text).GetValue (null)).PerformClick (); break;
			case "back": Device.Back (); break;
			case "pause": Device.Pause (); break;
			case "resume": Device.Resume (); break;
			default: Console.WriteLine ("unknown: " + line); break;
			}
			Show ();
		}
	}

	/// <summary>
	/// MainClass holds its web view under webview; any other activity holds it under
	/// ZennetorWebView.
	/// </summary>
	static WebView WebViewOnTop () => Device.Top.FindViewById<WebView> (Device.Top is MainClass ? Resource.Id.webview : Resource.Id.ZennetorWebView);

	static void Show ()
	{
		for (; sent < Device.SentOut.Count; sent++)
			Console.WriteLine ("> sent to another app: " + Device.SentOut [sent].Action + " " + Device.SentOut [sent].Data);
		// Top becomes null once the last activity finishes.
		if (Device.Top == null) {
			Console.WriteLine ("> no activity left");
			return;
		}
		WebView web = WebViewOnTop ();
		Console.WriteLine ("> " + Device.Top.GetType ().Name + " shows " + (web.Data ?? web.Url) + (web.TimersPaused ? " (paused)" : ""));
	}
}
