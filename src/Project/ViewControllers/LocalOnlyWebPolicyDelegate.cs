/*
 * Decides WebKit navigation policy so that clicked links leading outside the app bundle open in
 * the default browser instead of the web view. Navigations in the same window and requests for new
 * windows both go through one shared check. That check answers through the decision token with
 * either ignore or use.
 */
using System;
using System.IO;

using AppKit;
using Foundation;
using WebKit;

namespace LaborLawDigest
{
	public class LocalOnlyWebPolicyDelegate : WebPolicyDelegate
	{
		public LocalOnlyWebPolicyDelegate ()
		{
		}

		public LocalOnlyWebPolicyDelegate (NSObjectFlag t) : base (t)
		{
		}

		public LocalOnlyWebPolicyDelegate (IntPtr handle)
		{
		}
		
		public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation,
		                                                NSUrlRequest request, WebFrame frame,
		                                                NSObject decisionToken)
		{
			ProcessPolicyRequest (actionInformation, request, decisionToken);
		}
		
		public override void DecidePolicyForNewWindow (WebView webView, NSDictionary actionInformation,
		                                               NSUrlRequest request, string newFrameName,
		                                               NSObject decisionToken)
		{
			ProcessPolicyRequest (actionInformation, request, decisionToken);
		}
		
		/// <summary>
		/// Only link clicks are filtered, so any other navigation type is allowed, such as the load
		/// of the bundled index page. A click on a web URL, or on a file URL whose path lacks the
		/// bundle's Contents folder, is handed to the default browser.
		/// </summary>
		private void ProcessPolicyRequest (NSDictionary actionInformation, NSUrlRequest request, NSObject decisionToken)
		{
			// Determine the navigation type
			WebNavigationType navigationType = (WebNavigationType)((NSNumber)actionInformation [WebPolicyDelegate.WebActionNavigationTypeKey]).Int32Value;
			
			// Determine if it's a link click
			if (navigationType == WebNavigationType.LinkClicked) {
				// If it's an OS URL (not local)
				if (!request.Url.IsFileUrl || !request.Url.Path.Contains ("/Labor Law Digest.app/Contents/")) {
					// Open the URL in the user's default browser
					NSWorkspace.SharedWorkspace.OpenUrl (request.Url);
					
					// Cancel this action					
					WebPolicyDelegate.DecideIgnore (decisionToken);
					// Returning here skips the DecideUse call below, so the token gets a single
					// answer.
					return;
				}
			}
			
			// Allow the traffic
			WebPolicyDelegate.DecideUse (decisionToken);
		}
	}
}
