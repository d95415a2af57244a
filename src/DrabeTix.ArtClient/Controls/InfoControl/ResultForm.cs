/*
 * Hosts a WebBrowser whose document-host callbacks are answered by a nested site object, and
 * declares the event data and routed event topics used for samples and candidates. After each
 * document load, WebControl installs a new WebControlSite through ICustomDoc.SetUIHandler. From
 * then on, context menus, accelerator keys, host flags and the external scripting object are
 * decided by the site from the hosting WebBrowser's own settings. The Sample and Candidate classes
 * pair each topic string with a RoutedEvent built from the same text. Handlers receive
 * CandidateDataEventArgs, SamplesDataEventArgs or SampleContextMenuEventArgs, whose values are set
 * only in their constructors.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static DrabeTix.ArtClient.Design.Interop;
using DrabeTix.ArtClient.Properties;
using DrabeTix.Ide;

namespace DrabeTix.ArtClient.Controls.InfoControl
{
	internal class WebControl : WebBrowser
	{
		private WebControlSite controlSite;

		protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
		{
			base.OnDocumentCompleted(e);
			// If there is no document, or its DomDocument is not an ICustomDoc, no site is
			// installed for that load.
			if (Document != null)
			{
				ICustomDoc customDoc = Document.DomDocument as ICustomDoc;
				if (customDoc != null)
				{
					controlSite = new WebControlSite(this);
					customDoc.SetUIHandler(controlSite);
				}
			}
		}

		/// <summary>
		/// Each callback reads the host's current properties, so changes to
		/// IsWebBrowserContextMenuEnabled, ScrollBarsEnabled or WebBrowserShortcutsEnabled apply
		/// the next time the browser asks.
		/// </summary>
		protected class WebControlSite : IDocHostUIHandler
		{
			private const long E_NOTIMPL = 2147500033L;

			private WebBrowser host;

			[DllImport("user32.dll", EntryPoint = "MapWindowPoints", ExactSpelling = true, CharSet = CharSet.Auto)]
			public static extern int MapWindowPoints(HandleRef hWndFrom, HandleRef hWndTo, [In][Out] POINT pt, int cPoints);

			public WebControlSite(WebBrowser host)
			{
				this.host = host;
			}

			public int ShowContextMenu(int dwID, POINT pt, object pcmdtReserved, object pdispReserved)
			{
				WebBrowser webBrowser = host;
				// Returning 1 leaves the browser to show its own menu; the final return of 0
				// reports the menu as handled even when none was shown.
				if (webBrowser.IsWebBrowserContextMenuEnabled)
				{
					return 1;
				}

				// A point of (0,0) becomes (-1,-1), which the next step replaces with the
				// control's centre; for a 400×300 control that is (200,150).
				if (pt.x == 0 && pt.y == 0)
				{
					pt.x = -1;
					pt.y = -1;
				}

				System.Drawing.Point p = new System.Drawing.Point(pt.x, pt.y);
				// Any other point is in screen coordinates and is mapped into the control's client
				// area.
				p = (p.X != -1) ? PointToClientInternal(p) : new System.Drawing.Point(webBrowser.Width / 2, webBrowser.Height / 2);
				// Points outside the client rectangle show no menu; ContextMenu wins over
				// ContextMenuStrip when both are set.
				if (webBrowser.ClientRectangle.Contains(p))
				{
					if (webBrowser.ContextMenu != null)
					{
						webBrowser.ContextMenu.Show(webBrowser, p);
					}
					else if (webBrowser.ContextMenuStrip != null)
					{
						webBrowser.ContextMenuStrip.Show(webBrowser, p);
					}
				}

				return 0;
			}

			private System.Drawing.Point PointToClientInternal(System.Drawing.Point p)
			{
				POINT point = new POINT(p.X, p.Y);
				// A null source handle makes MapWindowPoints map from screen coordinates; the
				// POINT is passed in and out and updated in place.
				MapWindowPoints(new HandleRef(null, IntPtr.Zero), new HandleRef(host, host.Handle), point, 1);
				return new System.Drawing.Point(point.x, point.y);
			}

			public int GetHostInfo(DOCHOSTUIINFO info)
			{
				WebBrowser webBrowser = host;
				// Some flag bits are fixed, plus one bit chosen by ScrollBarsEnabled and one
				// chosen by Application.RenderWithVisualStyles.
				info.dwDoubleClick = 0;
				info.dwFlags = 0;
				info.dwFlags |= 16;
				info.dwFlags |= 2097152;
				info.dwFlags |= 1;
				if (webBrowser.ScrollBarsEnabled)
				{
					info.dwFlags |= 128;
				}
				else
				{
					info.dwFlags |= 8;
				}

				if (Application.RenderWithVisualStyles)
				{
					info.dwFlags |= 262144;
				}
				else
				{
					info.dwFlags |= 524288;
				}

				return 0;
			}

			public int ShowUI(int dwID, IOleInPlaceActiveObject activeObject, IOleCommandTarget commandTarget, IOleInPlaceFrame frame, IOleInPlaceUIWindow doc)
			{
				return 1;
			}

			public int HideUI()
			{
				return -2147467263;
			}

			public int UpdateUI()
			{
				return -2147467263;
			}

			public int EnableModeless(bool fEnable)
			{
				return -2147467263;
			}

			public int OnDocWindowActivate(bool fActivate)
			{
				return -2147467263;
			}

			public int OnFrameWindowActivate(bool fActivate)
			{
				return -2147467263;
			}

			public int ResizeBorder(COMRECT rect, IOleInPlaceUIWindow doc, bool fFrameWindow)
			{
				return -2147467263;
			}

			public int TranslateAccelerator(ref MSG msg, ref Guid group, int nCmdID)
			{
				WebBrowser webBrowser = host;
				if (!webBrowser.WebBrowserShortcutsEnabled)
				{
					// With browser shortcuts disabled, the key in wParam is combined with the
					// modifiers held now; N with Ctrl gives Keys.Control | Keys.N, which Shortcut
					// defines as CtrlN.
					int keyData = (int)msg.wParam | (int)Control.ModifierKeys;
					// A matching key on any message other than 258 returns 0 and counts as
					// handled, so the browser does not act on it; all other input returns 1 and
					// reaches the browser.
					if (msg.message != 258 && Enum.IsDefined(typeof(Shortcut), keyData))
					{
						return 0;
					}
				}

				return 1;
			}

			public int GetOptionKeyPath(string[] pbstrKey, int dw)
			{
				return -2147467263;
			}

			public int GetDropTarget(IOleDropTarget pDropTarget, out IOleDropTarget ppDropTarget)
			{
				ppDropTarget = null;
				return -2147467263;
			}

			public int GetExternal(out object ppDispatch)
			{
				// The host's ObjectForScripting becomes the page's external object, possibly null.
				ppDispatch = host.ObjectForScripting;
				return 0;
			}

			public int TranslateUrl(int dwTranslate, string strURLIn, out string pstrURLOut)
			{
				// Returning 1 with a null URL leaves the URL untranslated.
				pstrURLOut = null;
				return 1;
			}

			public int FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet)
			{
				// Returning 1 with a null result keeps the original data object.
				ppDORet = null;
				return 1;
			}
		}
	}
}
namespace DrabeTix.ArtClient.Events
{
	/// <summary>
	/// Carries a candidate together with the candidate data source it belongs to.
	/// </summary>
	public class CandidateDataEventArgs : EventArgs
	{
		private CandidateBindingViewProxy candidate;

		private CandidateDataSource candidates;

		public CandidateBindingViewProxy Candidate
		{
			get
			{
				return candidate;
			}
		}

		public CandidateDataSource Candidates
		{
			get
			{
				return candidates;
			}
		}

		public CandidateDataEventArgs(CandidateDataSource candidates, CandidateBindingViewProxy candidate)
		{
			this.candidate = candidate;
			this.candidates = candidates;
		}
	}

	public class SamplesDataEventArgs : EventArgs
	{
		private ISession session;

		private DocumentInfoCollection documents;

		private Exception exception;
		
		public ISession Session
		{
			get
			{
				return session;
			}
		}

		public DocumentInfoCollection Documents
		{
			get
			{
				return documents;
			}
		}

		public Exception Exception
		{
			get
			{
				return exception;
			}
		}

		public SamplesDataEventArgs(ISession session, DocumentInfoCollection documents, Exception exception)
		{
			this.session = session;
			this.documents = documents;
			this.exception = exception;
		}
	}

	/// <summary>
	/// The base gets a null exception, so Exception is always null for context menu events.
	/// </summary>
	public class SampleContextMenuEventArgs : SamplesDataEventArgs
	{
		private ContextMenuStrip menu;

		public ContextMenuStrip ContextMenu
		{
			get
			{
				return menu;
			}
		}

		public SampleContextMenuEventArgs(ContextMenuStrip menu, ISession session, DocumentInfoCollection documents)
			: base(session, documents, null)
		{
			this.menu = menu;
		}
	}

	public static class Sample
	{
		public const string OpenTopic = "topic://Module/Art/Client/Sample/Open";

		public const string DeletedTopic = "topic://Module/Art/Client/Sample/Deleted";

		public const string ContextMenuTopic = "topic://Module/Art/Client/Sample/ContextMenu";

		public const string SelectedTopic = "topic://Module/Art/Client/Sample/Selected";

		/// <summary>
		/// The topic text repeats OpenTopic and must stay equal to it; ArtResult fires this event
		/// when its sample link is clicked.
		/// </summary>
		public static RoutedEvent<SampleDataEventArgs> Open = new RoutedEvent<SampleDataEventArgs>("topic://Module/Art/Client/Sample/Open");

		public static RoutedEvent<SamplesDataEventArgs> Deleted = new RoutedEvent<SamplesDataEventArgs>("topic://Module/Art/Client/Sample/Deleted");

		public static RoutedEvent<SampleContextMenuEventArgs> ContextMenu = new RoutedEvent<SampleContextMenuEventArgs>("topic://Module/Art/Client/Sample/ContextMenu");

		public static RoutedEvent<SamplesDataEventArgs> Selected = new RoutedEvent<SamplesDataEventArgs>("topic://Module/Art/Client/Sample/Selected");
	}

	public static class Candidate
	{
		public const string ShowDetailsTopic = "topic://Module/Art/Client/Candidate/ShowDetails";

		/// <summary>
		/// The topic text repeats ShowDetailsTopic and must stay equal to it.
		/// </summary>
		public static RoutedEvent<CandidateDataEventArgs> ShowDetails = new RoutedEvent<CandidateDataEventArgs>("topic://Module/Art/Client/Candidate/ShowDetails");
	}
}
