// A stand-in for the macOS host (Foundation, AppKit, WebKit), no renderer: only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Foundation;
using WebKit;

namespace Foundation
{
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; }
	}

	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { }
	}

	public class OutletAttribute : Attribute { }

	public class NSObject
	{
		public virtual void AwakeFromNib () { }
		public void Dispose () { }
	}

	public class NSObjectFlag { }
	public class NSCoder : NSObject { }
	public class NSNotification : NSObject { }

	public class NSDictionary : NSObject
	{
		internal Dictionary<string, NSObject> Items = new ();
		public NSObject this [string key] => Items [key];
	}

	public class NSNumber : NSObject
	{
		public NSNumber (int value) { Int32Value = value; }
		public int Int32Value { get; }
	}

	public class NSUrl : NSObject
	{
		internal Uri Uri;
		internal NSUrl (Uri uri) { Uri = uri; }
		public NSUrl (string path, bool isDir) : this (new Uri (path)) { }
		public bool IsFileUrl => Uri.IsFile;
		public string Path => Uri.LocalPath;
		public override string ToString () => Uri.AbsoluteUri;
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest (NSUrl url) { Url = url; }
		public NSUrl Url { get; }
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle ();
		/// <summary>
		/// Points to a Resources folder under the program's base directory, not the app bundle's
		/// resources folder as in Foundation.
		/// </summary>
		public string ResourcePath => System.IO.Path.Combine (AppContext.BaseDirectory, "Resources");
	}
}

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification) { }
		public virtual void WillTerminate (NSNotification notification) { }
	}

	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; } = new NSApplication ();
		public NSApplicationDelegate Delegate { get; set; }
		public static void Init () { }

		/// <summary>
		/// Unlike AppKit's Main, which runs the event loop until the app quits, this stub calls
		/// DidFinishLaunching, treats each console line as a link click in the last loaded WebView,
		/// and calls WillTerminate once input ends.
		/// </summary>
		public static void Main (string[] args)
		{
			SharedApplication.Delegate.DidFinishLaunching (new NSNotification ());
			for (string line; (line = Console.ReadLine ()) != null;)
				WebView.Shown?.Click (line);
			SharedApplication.Delegate.WillTerminate (new NSNotification ());
		}
	}

	public class NSWindow : NSObject
	{
		public NSWindow (IntPtr handle) { }
		public NSWindow (NSCoder coder) { }
		public void MakeKeyAndOrderFront (NSObject sender) { }
	}

	public class NSWindowController : NSObject
	{
		string windowNibName;
		NSWindow window;

		public NSWindowController (IntPtr handle) { }
		public NSWindowController (NSCoder coder) { }
		public NSWindowController (string windowNibName) { this.windowNibName = windowNibName; }

		public virtual void WindowDidLoad () { }

		public NSWindow Window {
			get {
				if (windowNibName != null)
					LoadNib ();
				return window;
			}
			set { window = value; }
		}

		void LoadNib ()
		{
			var nib = XDocument.Load (System.IO.Path.Combine (NSBundle.MainBundle.ResourcePath, windowNibName + ".xib"));
			windowNibName = null;
			var objects = new Dictionary<string, NSObject> ();
			foreach (var element in nib.Descendants ()) {
				string id = (string) element.Attribute ("id"), customClass = (string) element.Attribute ("customClass");
				if (id == "-2")
					objects [id] = this;
				else if (customClass != null)
					objects [id] = (NSObject) Activator.CreateInstance (Assembly.GetEntryAssembly ().GetTypes ()
						.First (t => t.GetCustomAttribute<RegisterAttribute> ()?.Name == customClass), new NSCoder ());
				else if (element.Name == "webView")
					objects [id] = new WebView ();
			}
			foreach (var outlet in nib.Descendants ("outlet")) {
				var holder = objects [(string) outlet.Parent.Parent.Attribute ("id")];
				holder.GetType ().GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.First (p => p.CanWrite && string.Equals (p.Name, (string) outlet.Attribute ("property"), StringComparison.OrdinalIgnoreCase))
					.SetValue (holder, objects [(string) outlet.Attribute ("destination")]);
			}
			foreach (var o in objects.Values)
				o.AwakeFromNib ();
			WindowDidLoad ();
		}
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		/// <summary>
		/// Unlike AppKit, which hands the URL to the default application, this stub only prints it
		/// and always returns true.
		/// </summary>
		public bool OpenUrl (NSUrl url)
		{
			Console.WriteLine ("Browser: " + url);
			return true;
		}
	}
}

namespace WebKit
{
	public enum WebNavigationType { LinkClicked }

	public class WebView : NSObject
	{
		internal static WebView Shown;
		public WebView () { MainFrame = new WebFrame { View = this }; }
		public WebFrame MainFrame { get; }
		public WebPolicyDelegate PolicyDelegate { get; set; }

		// A link clicked in the page shown: "ADDRESS" or "ADDRESS TARGET"
		internal void Click (string line)
		{
			var words = line.Split (' ');
			var request = new NSUrlRequest (new NSUrl (new Uri (MainFrame.Url.Uri, words [0])));
			var info = new NSDictionary ();
			info.Items [WebPolicyDelegate.WebActionNavigationTypeKey] = new NSNumber ((int) WebNavigationType.LinkClicked);
			var token = new DecisionToken { Use = () => MainFrame.LoadRequest (request) };
			if (words.Length > 1)
				PolicyDelegate.DecidePolicyForNewWindow (this, info, request, words [1], token);
			else
				PolicyDelegate.DecidePolicyForNavigation (this, info, request, MainFrame, token);
		}
	}

	class DecisionToken : NSObject
	{
		internal Action Use;
	}

	public class WebFrame : NSObject
	{
		internal WebView View;
		internal NSUrl Url;

		/// <summary>
		/// Unlike WebKit, which loads asynchronously and renders the page, this stub only records
		/// the URL, marks the view as shown and prints the local file's title.
		/// </summary>
		public void LoadRequest (NSUrlRequest request)
		{
			Url = request.Url;
			WebView.Shown = View;
			string path = request.Url.Path, title = "(not found)";
			if (File.Exists (path))
				title = Regex.Match (File.ReadAllText (path), "<title>(.*?)</title>", RegexOptions.Singleline).Groups [1].Value;
			Console.WriteLine ("WebView: " + request.Url + " " + title);
		}
	}

	public class WebPolicyDelegate : NSObject
	{
		public const string WebActionNavigationTypeKey = "WebActionNavigationTypeKey";

		public WebPolicyDelegate () { }
		public WebPolicyDelegate (NSObjectFlag t) { }

		public virtual void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation,
			NSUrlRequest request, WebFrame frame, NSObject decisionToken) { }
		public virtual void DecidePolicyForNewWindow (WebView webView, NSDictionary actionInformation,
			NSUrlRequest request, string newFrameName, NSObject decisionToken) { }

		public static void DecideUse (NSObject decisionToken) => ((DecisionToken) decisionToken).Use ();
		public static void DecideIgnore (NSObject decisionToken) { }
	}
}
