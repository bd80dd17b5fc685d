// Stand-in for Xamarin.Android's Mono.Android assembly: Android.Webkit. A WebView draws no HTML and runs no
// script: the page's events (a tapped link, a call of a JavaScript interface, a console message) come from
// the launcher and the tests through Tap, CallScript and Console.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool AllowFileAccess { get; set; }
		public bool DomStorageEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) => false;
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnConsoleMessage (string message, int lineNumber, string sourceID) { }
	}

	public class WebView : View
	{
		readonly List<(string Url, string Data)> history = new List<(string, string)> ();
		readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object> ();
		WebViewClient client = new WebViewClient ();
		WebChromeClient chromeClient = new WebChromeClient ();

		public WebSettings Settings { get; } = new WebSettings ();
		public string Url => history.LastOrDefault ().Url;
		// What LoadDataWithBaseURL shows, and the javascript: URLs loaded into the page.
		public string Data => history.LastOrDefault ().Data;
		public List<string> Scripts { get; } = new List<string> ();
		public bool Paused { get; private set; }
		public bool TimersPaused { get; private set; }

		public void SetWebViewClient (WebViewClient client) => this.client = client;
		public void SetWebChromeClient (WebChromeClient client) => chromeClient = client;
		public void AddJavascriptInterface (Java.Lang.Object obj, string interfaceName) => interfaces [interfaceName] = obj;

		public void LoadUrl (string url)
		{
			if (url.StartsWith ("javascript:"))
				Scripts.Add (url.Substring ("javascript:".Length));
			else
				Show (url, null);
		}

		public void LoadDataWithBaseURL (string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Show (baseUrl, data);

		void Show (string url, string data)
		{
			history.Add ((url, data));
			// Runs before the load call returns, unlike Android, which calls OnPageFinished later,
			// once the page has loaded.
			client.OnPageFinished (this, url);
		}

		public bool CanGoBack () => history.Count > 1;

		public void GoBack ()
		{
			if (CanGoBack ())
				history.RemoveAt (history.Count - 1);
		}

		public void OnPause () => Paused = true;
		public void OnResume () => Paused = false;
		public void PauseTimers () => TimersPaused = true;
		public void ResumeTimers () => TimersPaused = false;

		// The page's part: the user taps a link, the script calls an interface's [Export] method or writes to the console.
		public void Tap (string url)
		{
			if (!client.ShouldOverrideUrlLoading (this, url))
				LoadUrl (url);
		}

		public void CallScript (string interfaceName, string method, params object[] args)
		{
			Java.Lang.Object obj = interfaces [interfaceName];
			obj.GetType ().GetMethods ().Single (m => m.Name == method && m.IsDefined (typeof (Java.Interop.ExportAttribute))).Invoke (obj, args);
		}

		public void Console (string message, int lineNumber) => chromeClient.OnConsoleMessage (message, lineNumber, Url);
	}
}
