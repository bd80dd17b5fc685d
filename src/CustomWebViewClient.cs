/*
 * Decides whether a link loads in the WebView or goes to the system viewer. The first matching
 * rule opens an external app and returns true. Returning false lets the WebView load the page
 * itself.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Util;

namespace Webkit
{
	public class CustomWebViewClient : WebViewClient
	{
		public override bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			// A link to the fixed host without "m." is replaced by that host's fixed mobile browse
			// page. Otherwise, host links and any non-file link in the main view go out, while
			// other views load web pages in place.
			if (!url.Contains("m.") && url.Contains("box.com")){
				
				var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://m.box.com/browse/0"));
				intent.AddFlags(ActivityFlags.NewTask);
				global::Android.App.Application.Context.StartActivity(intent);
				return true;
			}

			if (url.Contains(".box.com") || (view == MainClass.web_view && !url.StartsWith("file://"))){
			
				var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
				intent.AddFlags(ActivityFlags.NewTask);
				global::Android.App.Application.Context.StartActivity(intent);
				return true;
			}
			return false;
			
		}

		public override void OnPageFinished(WebView view, string url){
			MainClass.logString("url", url);
		}

	}
}
