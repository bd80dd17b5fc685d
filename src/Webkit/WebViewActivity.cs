/*
 * Shows the URL passed in the "url" extra in its own WebView, with a button that closes the
 * screen. Back steps through the view's history before leaving.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Webkit;


namespace Webkit
{
	[Activity (Label = "WebViewActivity")]	
	public class WebViewActivity : Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// With no extra, a blank page is shown.
			string url = Intent.GetStringExtra("url") ?? "about:blank";

			SetContentView (Resource.Layout.ZennetorWebView);

			WebView webview = FindViewById<WebView> (Resource.Id.ZennetorWebView);
			webview.Settings.JavaScriptEnabled = true;
			// File access is off here, unlike the main view. Only URLs that the shared client does
			// not send out load in this view.
			webview.Settings.AllowFileAccess = false;
			webview.Settings.DomStorageEnabled = true;
			webview.SetWebViewClient(new CustomWebViewClient());

			webview.LoadUrl (url);

			ImageButton backButton = FindViewById<ImageButton>(Resource.Id.backButton);
			backButton.Click += BackButton_Click;
		}

		void BackButton_Click (object sender, EventArgs e)
		{
			Finish ();
		}

		public override bool OnKeyDown ([global::Android.Runtime.GeneratedEnum] global::Android.Views.Keycode keyCode, KeyEvent e)
		{
			if(keyCode == Keycode.Back){
				WebView webview = FindViewById<WebView> (Resource.Id.ZennetorWebView);
				if(webview.CanGoBack()){
					webview.GoBack();
					return true;
				}
			}
			return base.OnKeyDown (keyCode, e);
		}

	}

}
