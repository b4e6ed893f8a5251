/*
 * Loads the "MainWindow" nib. Once the window has loaded, it points the web view at the bundled
 * Content/index.html and installs the local-only policy delegate.
 */
using System;
using System.IO;

using AppKit;
using Foundation;
using WebKit;

namespace LaborLawDigest
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
		#region Constructors
		public MainWindowController (IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
		}
		
		public MainWindowController () : base ("MainWindow")
		{
		}
		#endregion
		
		//strongly typed window accessor
		public new MainWindow Window {
			// Casts the base window, so this throws InvalidCastException if the nib's window is
			// not a MainWindow.
			get {return (MainWindow)base.Window;}
		}
		
		#region Override Methods
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			
			// Load the application index page
			string indexPath = Path.Combine (NSBundle.MainBundle.ResourcePath, "Content/index.html");
			// The false argument builds a file URL that names a file rather than a directory.
			Window.MainWebView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (indexPath, false)));
			
			// We only want to allow local traffic			
			Window.MainWebView.PolicyDelegate = new LocalOnlyWebPolicyDelegate ();
		}
		#endregion
	}
}
