using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Webkit;
using Android.Widget;
using Webkit;
using Xunit;

// One class, so that the tests, which share MainClass's static fields, do not run in parallel.
public class AppTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance of the class for each test, so every fact gets an empty device
	/// folder, and Dispose deletes it recursively afterwards.
	/// </summary>
	readonly string device = Directory.CreateTempSubdirectory ("webkit").FullName;

	public void Dispose () => Directory.Delete (device, true);

	string Launch ()
	{
		Device.Launch (typeof (MainClass).Assembly, device);
		// This is where the tests expect the app to unpack its web app and where the main page
		// loads from.
		return Path.Combine (device, "files", "html", "templatebuild");
	}

	/// <summary>
	/// Throws if the app has not written its log yet, so read it only after the calls under test.
	/// </summary>
	string Log => File.ReadAllText (Path.Combine (device, "sdcard", "log.txt"));

	/// <summary>
	/// Plays the page calling the export callC on the interface the app registered as Android, with
	/// the JSON text as its one argument.
	/// </summary>
	static void Js (string json) => MainClass.web_view.CallScript ("Android", "callC", json);

	/// <summary>
	/// Looks in whatever activity is on top: it gives null if that activity has no view with this
	/// id, and throws once no activity is left.
	/// </summary>
	static WebView Browser () => Device.Top.FindViewById<WebView> (Resource.Id.ZennetorWebView);

	[Fact]
	public void FastJsonGivesWhatTheAppReads ()
	{
		Assert.Equal ("{\"name\":\"a\",\"version\":2}", fastJSON.JSON.Instance.ToJSON (new { name = "a", version = 2 }, false));
		var flat = (IDictionary)fastJSON.JSON.Instance.Parse ("{\"name\":\"a\",\"version\":2}");
		Assert.Equal ("a", (string)flat ["name"]);
		// Whole numbers come back as long, so code that reads them must cast from long, not int.
		Assert.Equal (2L, (long)flat ["version"]);
		var nested = (IDictionary<string, object>)fastJSON.JSON.Instance.NestedParse ("{\"inner\":{\"n\":1}}");
		Assert.Equal (1L, ((IDictionary<string, object>)nested ["inner"]) ["n"]);
	}

	[Fact]
	public void FirstLaunchUnpacksTheWebApp ()
	{
		string html = Launch ();
		string version = File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Assets", "version.json"));
		Assert.Equal (version, File.ReadAllText (Path.Combine (device, "files", "version.json")));
		Assert.Equal (version, File.ReadAllText (Path.Combine (html, "version.json")));
		Assert.Contains ("Android.callC", File.ReadAllText (Path.Combine (html, "index.html")));
		Assert.True (Guid.TryParse (File.ReadAllText (Path.Combine (html, "guid.txt")), out _));
		// On Unix the html path begins with a slash, so the URL has four slashes after file:, and
		// a double slash before index.html.
		Assert.Equal ("file:///" + html + "//index.html", MainClass.web_view.Url);
	}

	[Fact]
	public void LaunchAgainUnpacksOnlyAnotherVersion ()
	{
		string html = Launch ();
		string guid = File.ReadAllText (Path.Combine (html, "guid.txt"));
		File.WriteAllText (Path.Combine (html, "index.html"), "edited");
		// The version in files/version.json still matches, so this launch leaves the edited page
		// in place.
		Launch ();
		Assert.Equal ("edited", File.ReadAllText (Path.Combine (html, "index.html")));
		Assert.Equal ("file:///" + html + "//index.html", MainClass.web_view.Url);
		File.WriteAllText (Path.Combine (device, "files", "version.json"), "{\"name\":\"templatebuild\",\"version\":0}");
		// An unpacking cut short at index.html, then a version file cut short: each start after them unpacks again.
		File.Delete (Path.Combine (html, "index.html"));
		Directory.CreateDirectory (Path.Combine (html, "index.html"));
		// A folder named index.html makes writing that file fail, which cuts the unpacking short
		// before the version file is rewritten.
		Assert.Throws<UnauthorizedAccessException> (() => Launch ());
		Directory.Delete (Path.Combine (html, "index.html"));
		Launch ();
		Assert.Contains ("Android.callC", File.ReadAllText (Path.Combine (html, "index.html")));
		File.WriteAllText (Path.Combine (html, "index.html"), "edited");
		// A version file that is not valid JSON must also lead to a fresh unpacking, not a failed
		// start.
		File.WriteAllText (Path.Combine (device, "files", "version.json"), "{\"name\":\"templatebuild\",");
		Launch ();
		Assert.Contains ("Android.callC", File.ReadAllText (Path.Combine (html, "index.html")));
		// The guid.txt written at the first launch survives each later unpacking.
		Assert.Equal (guid, File.ReadAllText (Path.Combine (html, "guid.txt")));
	}

	[Fact]
	public void PageLogCallWritesTheLogFile ()
	{
		Launch ();
		Js ("{\"func\":\"log\",\"logStr\":\"hello page\"}");
		Js ("not json");
		Assert.Contains ("jslog = hello page\n", Log);
		// Text that is not JSON is logged as an error naming Newtonsoft's reader exception instead
		// of escaping from callC.
		Assert.Contains ("jsCallReceived error initial parse = Newtonsoft.Json.JsonReaderException", Log);
	}

	[Fact]
	public void OpenLinkOpensTheInAppBrowserOrAnotherApp ()
	{
		Launch ();
		// The prefix webview; opens the rest of the URL in the app's own browser activity, while a
		// plain URL goes out as a VIEW intent.
		Js ("{\"func\":\"openLink\",\"url\":\"webview;https://example.org/a\"}");
		Assert.IsType<WebViewActivity> (Device.Top);
		Assert.Equal ("https://example.org/a", Browser ().Url);
		Js ("{\"func\":\"openLink\",\"url\":\"https://example.org/b\"}");
		// Single also proves that the first, prefixed link sent nothing out.
		Intent sent = Device.SentOut.Single ();
		Assert.Equal (Intent.ActionView, sent.Action);
		Assert.Equal ("https://example.org/b", sent.Data.ToString ());
	}

	[Fact]
	public void InAppBrowserGoesBackThenCloses ()
	{
		Launch ();
		Application.Context.StartActivity (new Intent (Application.Context, typeof (WebViewActivity)));
		// Started without a URL, the browser shows about:blank.
		Assert.Equal ("about:blank", Browser ().Url);
		Browser ().Tap ("https://example.org/next");
		// The first Back steps back through the browser's history, and only the second one closes
		// the activity.
		Assert.True (Device.Back ());
		Assert.Equal ("about:blank", Browser ().Url);
		Device.Back ();
		Assert.IsType<MainClass> (Device.Top);
		Js ("{\"func\":\"openLink\",\"url\":\"webview;https://example.org/a\"}");
		// The back button closes the browser as the Back key does.
		Device.Top.FindViewById<ImageButton> (Resource.Id.backButton).PerformClick ();
		Assert.IsType<MainClass> (Device.Top);
	}

	[Fact]
	public void LinksInTheMainPageLoadOnlyLocalPages ()
	{
		string page = "file:///" + Launch () + "/page.html";
		MainClass.web_view.Tap ("https://www.box.com/s/x");
		MainClass.web_view.Tap ("https://m.box.com/s/y");
		MainClass.web_view.Tap ("https://example.org/page");
		MainClass.web_view.Tap (page);
		MainClass.web_view.Console ("hello console", 3);
		Assert.Equal (new[] { "https://m.box.com/browse/0", "https://m.box.com/s/y", "https://example.org/page" }, Device.SentOut.Select (i => i.Data.ToString ()));
		Assert.Equal (page, MainClass.web_view.Url);
		Assert.Contains ("url = " + page + "\n", Log);
		// Console messages are logged as line number, source page and message.
		Assert.Contains ("onConsoleMessage = 3 " + page + " hello console\n", Log);
	}

	[Fact]
	public void MainScreenBackKeyAndPause ()
	{
		Launch ();
		string start = MainClass.web_view.Url;
		MainClass.web_view.Tap (start + "#next");
		Assert.True (Device.Back ());
		Assert.Equal (start, MainClass.web_view.Url);
		Device.Pause ();
		// Pausing the activity pauses both the WebView and its timers, and resuming undoes both.
		Assert.True (MainClass.web_view.Paused && MainClass.web_view.TimersPaused);
		Device.Resume ();
		Assert.False (MainClass.web_view.Paused || MainClass.web_view.TimersPaused);
		// Back at the first page of the history leaves the app.
		Device.Back ();
		Device.Back ();
		Assert.Null (Device.Top);
	}

	[Fact]
	public void ChangePageReachesTheMainWebView ()
	{
		Launch ();
		MainClass.changePage ("url", "https://example.org/u");
		Assert.Equal ("https://example.org/u", MainClass.web_view.Url);
		MainClass.changePage ("str", "<p>hi</p>");
		Assert.Equal ("<p>hi</p>", MainClass.web_view.Data);
		MainClass.changePage ("js", "go()");
		Assert.Equal ("go()", MainClass.web_view.Scripts.Single ());
		bool ran = false;
		((Java.Lang.IRunnable)new JsAction (() => ran = true)).Run ();
		Assert.True (ran);
	}
}
