/*
 * Window class bound to the "MainWindow" nib. It exposes the nib's web view as an outlet, which
 * the controller uses to load content and attach a policy delegate.
 */
using System;

using AppKit;
using Foundation;
using WebKit;

namespace LaborLawDigest {
    [Register ("MainWindow")]
    public class MainWindow : NSWindow
    {
        #region Constructors
        public MainWindow (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public MainWindow (NSCoder coder) : base (coder)
        {
        }
        #endregion

        #region Outlets
        [Outlet]
        internal WebView MainWebView { get; private set; }
        #endregion

        #region Override Methods
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Disposes the outlet's web view and clears the reference; the null check makes a second
        /// call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (MainWebView != null) {
                MainWebView.Dispose ();
                MainWebView = null;
            }
        }
        #endregion
    }
}
