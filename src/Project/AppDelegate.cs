/*
 * Once launching finishes, creates the main window controller, which loads the "MainWindow" nib,
 * and brings its window forward as the key window.
 */
using AppKit;
using Foundation;

namespace LaborLawDigest
{
    [Register ("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        /// <summary>
        /// Stored in a field so the controller stays referenced after launch.
        /// </summary>
        MainWindowController mainWindowController;
        #region Constructors
        public AppDelegate ()
        {
        }
        #endregion

        #region Override Methods
        public override void DidFinishLaunching (NSNotification notification)
        {
            mainWindowController = new MainWindowController ();
            mainWindowController.Window.MakeKeyAndOrderFront (this);
        }

        public override void WillTerminate (NSNotification notification)
        {
        }
        #endregion
    }
}
