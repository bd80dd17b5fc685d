/*
 * Hosts an HTML app in a WebView and keeps an unpacked copy of it in app storage. OnCreate sets up
 * the view and its JavaScript bridge and shows a bundled asset page. It then calls init, which
 * compares the version.json asset with the copy saved in basePath. On a first run or a mismatch,
 * extractZipAndCopyVersion unpacks the zip asset, writes both version copies and a GUID, and loads
 * the unpacked index.html. Page scripts call back through JsInterface into jsCallReceived, which
 * either logs or opens links. The paths, the WebView and the log lock are static and shared by
 * every caller.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

using System.IO;
using fastJSON;
using ICSharpCode.SharpZipLib.Zip;


namespace Webkit
{
	[Activity (MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainClass : Activity
	{
		/// <summary>
		/// Root of the unpacked app. OnCreate sets it with a trailing slash, so the relative names
		/// below are appended to it directly.
		/// </summary>
		public static string basePath = "";
		public static string baseHTML = "html/";
		public static string subHTML = "templatebuild/";
		public static string versionName = "version.json";
		public static string zipName = "Project.zip";
		public static string uuidFile = "guid.txt";

		public static string logPath = "";
		/// <summary>
		/// Set in OnCreate and read by the static changePage and by CustomWebViewClient, which
		/// compares a view against it to recognise the main view.
		/// </summary>
		public static Android.Webkit.WebView web_view;

		/// <summary>
		/// When true, OnCreate places the root in a folder on external storage instead of the
		/// personal folder.
		/// </summary>
		public static bool useExternal = false;

		public static object logLock = new object();

		protected override void OnCreate (Bundle bundle)
		{

			base.OnCreate (bundle);
			SetContentView (Resource.Layout.Main);
			basePath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/";
            if(useExternal){
            	basePath = Android.OS.Environment.ExternalStorageDirectory + "/bwstest/";
            }
			logPath = Android.OS.Environment.ExternalStorageDirectory + "/log.txt";
			logString("onCreate", "basePath: " + basePath + " logPath: " + logPath);
			logString("onCreate", "");
			
			
			web_view = FindViewById<Android.Webkit.WebView> (Resource.Id.webview);
			web_view.Settings.JavaScriptEnabled = true;
			web_view.Settings.AllowFileAccess = true;
			web_view.Settings.DomStorageEnabled = true;
			web_view.AddJavascriptInterface(new JsInterface(this), "Android");

			web_view.SetWebViewClient(new CustomWebViewClient());
			web_view.SetWebChromeClient(new CustomWebChromeClient());

			// This page stays up only until init finishes. init runs synchronously here, and
			// unless it throws, every branch ends by loading the unpacked index.html.
			web_view.LoadUrl("file:///android_asset/index.html");

			logString("onCreate", "right before init");
			init();

		}

		protected override void OnPause(){
			base.OnPause();
			logString("OnPause", "");
			try{
				if(web_view != null){
					web_view.OnPause();
					// PauseTimers applies to the whole process on Android, so it also stops
					// JavaScript timers in WebViewActivity's view. OnResume undoes both calls.
					web_view.PauseTimers();
				}
			}catch(Exception e){
				logString("onPause exception", e.ToString());
			}
		}

		protected override void OnResume(){
			base.OnResume();
			logString("OnResume", "");
			try{
				if(web_view != null){
					web_view.OnResume();
					web_view.ResumeTimers();
				}
			}catch(Exception e){
				logString("OnResume exception", e.ToString());
			}
		}



		public void handleGuid(){

			// The file lives inside the unpacked folder, so this must run after extraction.
			// Extraction overwrites only the files the archive lists, so an existing id survives
			// re-extraction unless the archive itself holds a file with that name.
			string path = basePath + baseHTML + subHTML + uuidFile;
			if(!File.Exists(path)){
				logString("handleGuid", "creating guid");
				File.WriteAllText(path, Guid.NewGuid().ToString());
			}
			else{
				logString("handleGuid", "found guid");
			}

		}


		/// <summary>
		/// Reads version.json from the assets and from basePath and compares name and version. For
		/// example, stored {"name":"app","version":3} against asset version 4 re-extracts, while
		/// equal pairs load the existing copy. A side that fails to parse keeps name "" and version
		/// 0.
		/// </summary>
		public void init(){

			logString("init", "");

			string path = basePath + versionName;
			bool fileExists = File.Exists(path);
			logString("initVersionExists", fileExists.ToString());
			IDictionary dict = new Dictionary<string,object>();
			string versionString = "";
			using(var reader = new StreamReader(this.Assets.Open (versionName))){
				versionString = reader.ReadToEnd ();
			}

			string name = "";
			long version = 0;
			try{
				dict = fastJSON.JSON.Instance.Parse(versionString) as IDictionary;
				name = (string)dict["name"];
				// When the target type is object, Json.NET yields integers as Int64, hence the
				// long cast. A fractional version would come back as a double, and the cast would
				// throw, leaving 0.
				version = (long)dict["version"];	
			}catch(Exception e){
				logString("init Version Exception", e.ToString());
			}
			
			// A missing stored file means this is a first run, or an earlier extraction never
			// reached its final copy.
			if(fileExists){

				string storedString = File.ReadAllText(path);

				IDictionary storedDict = new Dictionary<string,object>();
				string storedName = "";
				long storedVersion = 0;
				try{
					storedDict = fastJSON.JSON.Instance.Parse(storedString) as IDictionary;
					storedName = (string)storedDict["name"];
					storedVersion = (long)storedDict["version"];	
				}catch(Exception e){
					logString("init Version Exception Stored", e.ToString());
				}

				logString("init", storedName + " " + storedVersion + "; " + name + " " + version);

				if (!(storedName.Equals(name) && storedVersion.Equals(version))){

					logString("init", "version/name different. extracting...");
					extractZipAndCopyVersion();

				}
				else{

					logString("init", "load webview");
					web_view.LoadUrl("file:///" + basePath + baseHTML + subHTML + "/index.html");


				}
			}
			else{
				extractZipAndCopyVersion();
			}

		}


		public void extractZipAndCopyVersion(){
			logString("extractZipAndCopyVersion", "");
			if(!Directory.Exists(basePath)) Directory.CreateDirectory(basePath);
			logString("extractZipAndCopyVersion", "1");
			//unzip html files
			string outputDir = basePath + baseHTML;
			using(var s = new ZipInputStream(this.Assets.Open(zipName))){
				logString("extractZipAndCopyVersion", "2");
				ZipEntry theEntry;
				// GetNextEntry positions the stream at that entry's data. Read then returns 0 at
				// the end of the entry, so the inner loop copies only this entry.
				while ((theEntry = s.GetNextEntry()) != null) {
					string directoryName = Path.GetDirectoryName(theEntry.Name);
					string fileName = Path.GetFileName(theEntry.Name);
					logString("extractZipAndCopyVersion", "2b");
					// create directory
					if (directoryName.Length > 0)
					{

						// outputDir already ends in "/", so this doubles the slash. For example,
						// entry "templatebuild/index.html" gives the folder
						// ".../html//templatebuild", and the file path is reduced to
						// ".../html/templatebuild/index.html" below.
						directoryName = outputDir + '/' + Path.GetDirectoryName(theEntry.Name);
						if(!Directory.Exists(directoryName)){
							Directory.CreateDirectory(directoryName);
						}
					}
					else{
						directoryName = outputDir;
					}
					logString("extractZipAndCopyVersion", "3");
					// Directory entries have an empty file name, so they only create folders.
					if (fileName != String.Empty)
					{
						fileName = directoryName + "/" + Path.GetFileName(theEntry.Name);
						fileName = fileName.Replace("//", "/");
						logString("unzipAssetsFile", "copying: " + fileName);
						File.Delete(fileName);
						using (FileStream streamWriter = File.Create(fileName))
						{
							int size = 2048;
							byte[] data = new byte[2048];

							while (true)
							{

								size = s.Read(data, 0, data.Length);
								if (size > 0){
									streamWriter.Write(data, 0, size);
								}
								else{
									break;
								}

							}
						}
					}
				}
			}
			using(var fileIn = Assets.Open(versionName)){
				// This relies on the archive having created the templatebuild folder, because
				// File.Create makes no directories.
				using(var file = File.Create(basePath + baseHTML + subHTML + versionName)){
					fileIn.CopyTo(file);
				}
			}

			handleGuid();
			//copy version file last, so that an unpacking cut short is done again at the next start
			using(var fileIn = Assets.Open(versionName)){
				using(var file = File.Create(basePath + versionName)){
					fileIn.CopyTo(file);
				}
			}

			logString("unzip", "load webview");
			web_view.LoadUrl("file:///" + basePath + baseHTML + subHTML + "/index.html");

			
		}


		public override bool OnKeyDown (Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
		{
			// Back first steps through the page history. Default handling runs only when there is
			// no history left.
			if (keyCode == Android.Views.Keycode.Back && web_view.CanGoBack()) {
				web_view.GoBack ();
				return true;
			}
			return base.OnKeyDown (keyCode, e);
		}


		

		/// <summary>
		/// The lock serialises appends because calls come from the UI thread and from the
		/// JavaScript bridge thread. Each entry goes to logcat under the "WebKit" tag and to the
		/// file at logPath, with a local timestamp.
		/// </summary>
		public static void logString(string field, string text){
			lock(logLock){
				DateTime now = DateTime.Now;
				string datestring = now.ToString("M/d/yyyy hh:mm:ss tt");
				Log.Info("WebKit", field + " = " + text);
				File.AppendAllText(logPath, datestring + ": " + field + " = " + text + "\n");
			}
		}

		
		/// <summary>
		/// Expects a JSON object with "func". The "log" function needs "logStr" and "openLink"
		/// needs "url". If parsing fails, func stays "" and nothing else runs.
		/// </summary>
		public static void jsCallReceived (Context context, string str){

			string func = "";
			IDictionary dict = new Dictionary<string,object>();
			try{
				dict = fastJSON.JSON.Instance.Parse(str) as IDictionary;
				
				func = (string)dict["func"];
				
			}catch(Exception e){
				logString("jsCallReceived error initial parse", e.ToString());
			}


			if (func == "log"){
				

				try{
					string logStr = (string)dict["logStr"];
					logString("jslog", logStr);
				}catch(Exception e){
					logString("jsCallReceived error log parse", e.ToString());
				}
				
			}
			else if (func == "openLink"){

				string url = (string)dict["url"];

				// For example, "webview;X" opens X in the in-app WebViewActivity. Splitting into
				// at most 2 parts keeps any later semicolons inside X. All other URLs go to the
				// system viewer.
				if (url.Contains("webview;")){
					string[] tokens = url.Split(new[] { ';' }, 2);
					url = tokens[1];

					Intent intent = new Intent(context, typeof(WebViewActivity));
					intent.PutExtra("url", url);
					context.StartActivity(intent);
				}
				else{
					
					// The application context is not an Activity, so Android requires the NewTask
					// flag to start an activity from it.
					var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
					intent.AddFlags(ActivityFlags.NewTask);
					global::Android.App.Application.Context.StartActivity(intent);
				}
			}

			
		}

		//---------Webview stuff
		public static void changePage (string type, string data){
			
			// The type picks one of three loads, and any other value only logs. "str" loads the
			// HTML text with base "/", and "js" runs the script in the current page through a
			// javascript: URL.
			logString("debug", "changePage called: " + data);
			if (type == "url") {
				web_view.LoadUrl (data);
			}
			if (type == "str") {
				web_view.LoadDataWithBaseURL ("/", data, "text/html","UTF-8", "");
			}
			if (type == "js") {
				web_view.LoadUrl ("javascript:" + data);
			}
		}

		private byte[] convertArray(int[] array){
			byte[] arrayReturn = new byte[array.Length*3];
			for(int i = 0; i < array.Length; i++){
				arrayReturn[i*3] = (byte)array[i];
				arrayReturn[i*3+1] = (byte)(array[i] >> 8);
				arrayReturn[i*3+2] = (byte)(array[i] >> 16);
			}
			return arrayReturn;
		}

	}

	/// <summary>
	/// Export makes callC visible to page scripts. Android invokes it on a background thread, not
	/// the UI thread.
	/// </summary>
	class JsInterface : Java.Lang.Object{
		Android.Content.Context context;

		public JsInterface(Android.Content.Context context){
			this.context = context;
		}

		[Java.Interop.Export()]
		public void callC(string str){
			MainClass.jsCallReceived(context, str);
		}

	}



	public class JsAction:Java.Lang.Object, Java.Lang.IRunnable 
	{ 
		private System.Action a; 
		public JsAction(System.Action a) 
		{ 
			this.a=a; 
		} 
		public void Run() 
		{ 
			a(); 
		} 
	}
}
