/*
 * Forwards each JavaScript console message, with its line number and source, into the app log.
 */
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Webkit;

namespace Webkit
{
	public class CustomWebChromeClient : WebChromeClient
	{

		public override void OnConsoleMessage(string message, int lineNumber, string sourceID){
			MainClass.logString("onConsoleMessage", lineNumber + " " + sourceID + " " + message);
		}

	}
}
