using System;
using System.Drawing;
using System.Runtime.InteropServices; // UnmanagedType
using System.Windows.Forms; // NativeWindow, CreateParams

namespace BalloonCS
{
	/// <summary>
	/// NativeWindow class for the ToolTip, allows for message processing
	/// </summary>
	internal class BalloonTool : NativeWindow
	{
		public BalloonTool()
		{
			// Don't Create the handle yet, we'll let the HoverBalloon class do this
		}
	}

	/// <summary>
	/// HoverBalloon ToolTip Class
	///  Implements the IDisposable interface, and the tools low-level wndproc is
	///  sub-classed by using a NativeWindow handle
	/// </summary>
	public class HoverBalloon
		: IDisposable
	{
		private BalloonTool m_tool = null;
		private TooltipIcon m_titleIcon = TooltipIcon.None;

		/// <summary>
		/// The common-controls window class for tooltips. CreateHandle builds a native tooltip
		/// window of this class.
		/// </summary>
		const string TOOLTIPS_CLASS ="tooltips_class32";
		const int WS_POPUP = unchecked((int)0x80000000);
		// SetWindowPos Flags
		const int SWP_NOSIZE = 0x0001;
		const int SWP_NOMOVE = 0x0002;
		const int SWP_NOACTIVATE = 0x0010;
		// Constants:
		const int WM_USER = 0x400;
		// Tooltip Control Message Constants
		const int TTS_ALWAYSTIP = 0x1;
		const int TTS_NOPREFIX = 0x2;
		const int TTS_BALLOON = 0x40;
		// ToolInfo uFlags
		const int TTF_IDISHWND = 0x0001;
		const int TTF_SUBCLASS = 0x0010;
		const int TTF_TRANSPARENT = 0x0100;
		const int TTF_TRACK = 0x0020;

		// Tooltip Control Messages
		const int TTM_ADDTOOL = (WM_USER + 50);
		const int TTM_SETMAXTIPWIDTH = (WM_USER + 24);
		const int TTM_SETTITLE = WM_USER + 33;

		const int TTM_ACTIVATE	   = WM_USER + 1;
		const int TTM_TRACKACTIVATE = WM_USER + 17;  // wParam = TRUE/FALSE, lParam = LPTOOLINFO
		const int TTM_TRACKPOSITION = WM_USER + 18;

		/// <summary>
		/// As the insert-after handle, -1 puts the tooltip above all windows that are not topmost.
		/// </summary>
		static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

		/// <summary>
		/// Struture for siziof(TOOLINFO)
		/// </summary>
		private struct TOOLINFO
		{
			public int cbSize;
			public int uFlags;
			public IntPtr hwnd;
			public IntPtr uId;
			public Rectangle rect;
			public IntPtr hinst;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string lpszText;
			public uint lParam;
		};

		[DllImport("User32", SetLastError=true)]static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
		[DllImport("User32", SetLastError=true)]static extern int GetClientRect(IntPtr hWnd, ref Rectangle lpRect);
		[DllImport("User32", SetLastError=true)]static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

		// MAKELONG macro used for converting the hiword, loword into the required lParam
		private int MAKELONG(int loWord, int hiWord)
		{
			// The low word is masked to 16 bits, so a negative X does not spill into Y. The high
			// word is not masked, so a Y above 32767 makes the result negative.
			return ((hiWord << 16) | (loWord & 0xffff));
		}

          /// <summary>
          /// 
          /// Hover balloon constructor
          /// 
          /// </summary>
          public HoverBalloon()
          {
               // Create an instance of the NativeWindow for the tooltip
               m_tool = new BalloonTool();
          }

		/// <summary>
		/// Dispose the hoverballoon control, uses the GC suppress finalize implementation
		/// </summary>
		public void Dispose()
		{
			// If you need thread safety, use a lock around these  
			// operations, as well as in your methods that use the resource. 
			Dispose(true);
			// Keep us from finalizing twice 
			GC.SuppressFinalize(this); 
		}

		private bool disposed = false; 
		/// <summary>
		/// Implements the IDisposable interface, destroys the tooltip handle we created
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{  
               // Check to see if Dispose has already been called. 
               if(!this.disposed)
               {  
                    // release the tooltip handle
                    m_tool.DestroyHandle();
               }
               // With the flag set, later Dispose calls skip DestroyHandle, so the handle is
               // released once.
               disposed = true;         
		}

		/// <summary>
		///    // Use C# destructor syntax for finalization code. 
		///    // This destructor will run only if the Dispose method 
		///    // does not get called. 
		///    // It gives your base class the opportunity to finalize. 
		///    // Do not provide destructors in types derived from this class.
		/// </summary>
		~HoverBalloon()      
		{
			// Do not re-create Dispose clean-up code here. 
			// Calling Dispose(false) is optimal in terms of 
			// readability and maintainability.
			Dispose(false);
		}



		/// <summary>
          /// 
          /// Create the ToolTip Balloon object 
          /// 
          /// </summary>
          /// <param name="parent">The COntrol to add the ToolTip balloon to</param>
          /// <param name="tipText">The ToolTip balloon message text</param>
          public void SetToolTip(Control parent,string tipText)
          {
			// Set the ToolTip display text
               m_displayText = tipText;
			// Create a Create Parameter object for the CreateHandle Method
			CreateParams tcp = new CreateParams();
			tcp.ClassName = TOOLTIPS_CLASS;
			// TTS_BALLOON draws the balloon shape. TTS_ALWAYSTIP shows the tip even when the owner
			// is inactive. TTS_NOPREFIX keeps '&' in the text instead of treating it as an
			// accelerator prefix.
			tcp.Style = WS_POPUP | TTS_ALWAYSTIP | TTS_BALLOON | TTS_NOPREFIX;
			// Reading Control.Handle creates the control's window if it does not exist yet.
			tcp.Parent = parent.Handle;
			// Create our tool handle
			m_tool.CreateHandle(tcp);
			// Set the window z-order to HWND_TOPMOST
			SetWindowPos(m_tool.Handle, HWND_TOPMOST, 0, 0, 0, 0, 
				SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE);

			// Create the TOOLINFO structure, and pass this to the tooltip balloon
			TOOLINFO tti = new TOOLINFO();
			// cbSize must be the marshalled size. The control uses it to tell which TOOLINFO
			// layout it was given.
			tti.cbSize = Marshal.SizeOf(tti);
			// TTF_TRACK places the tip only where TTM_TRACKPOSITION says, so Location must be set.
			// TTF_IDISHWND means uId holds a window handle, which is why uId is the parent's
			// handle.
			tti.uFlags = TTF_SUBCLASS | TTF_TRANSPARENT | TTF_TRACK | TTF_IDISHWND;
			tti.hwnd = parent.Handle;
			tti.uId = parent.Handle;
			tti.lpszText = m_displayText;
			GetClientRect(parent.Handle, ref tti.rect);

			// SendMessage takes a raw pointer, so the struct is copied to unmanaged memory. The
			// same block is reused for TTM_TRACKACTIVATE, so it is freed only after that call.
			IntPtr pTemp = Marshal.AllocHGlobal(Marshal.SizeOf(tti));
			Marshal.StructureToPtr(tti, pTemp, false);

			// Create the Hover ToolTip
			SendMessage(m_tool.Handle, TTM_ADDTOOL, 0, pTemp);
			// Need to call to make the tooltip active.
			SendMessage(m_tool.Handle, TTM_ACTIVATE, 1, (System.IntPtr)0);
			// Turns on tracking for this tool, so the tip shows at the position last given through
			// Location.
			SendMessage(m_tool.Handle, TTM_TRACKACTIVATE, 1, pTemp);
			// Unpack the userID and hwnd
			tti = (TOOLINFO)Marshal.PtrToStructure(pTemp,typeof(TOOLINFO));
			// Release allocated memory
			Marshal.FreeHGlobal(pTemp);
			// Set max width on the tool
               SendMessage(m_tool.Handle,TTM_SETMAXTIPWIDTH,0,new IntPtr(m_maxWidth));
			// See if the caller choose to make the tooltip a balloon with a title 
			if((m_title != null) || (m_title != String.Empty))
			{
				// SendMessage is synchronous, so the title buffer can be freed as soon as it
				// returns.
				IntPtr pTempTitle = Marshal.StringToHGlobalAuto(m_title);
				// wParam carries the icon. The TooltipIcon value is passed as is, so its numbers
				// must match the native icon codes.
				SendMessage(m_tool.Handle, TTM_SETTITLE,(int)m_titleIcon, pTempTitle);
				Marshal.FreeHGlobal(pTempTitle);
			}
		}

          /// <summary>
          /// Width in pixels. It is sent only inside SetToolTip, so changing it afterwards does not
          /// affect an existing tip.
          /// </summary>
          private int m_maxWidth = 250;
		/// <summary>
		/// Set/get the max tooltip width for multiline tips
		/// </summary>
		public int MaximumTextWidth
		{
               get {return m_maxWidth;}
               set {m_maxWidth = value;}
		}

          private string m_displayText = "Sample HoverBalloon Tooltip Control Display text";
          private string m_title = "Sample HoverBalloon";

		/// <summary>
		/// The title for the tooltip (enables tooltip balloon mode)
		/// </summary>
		public string Title
		{
               get {return m_title;}
               set {m_title = value;}
		}

		/// <summary>
		/// Set/get the current icon for the tooltip balloon (applicable only if you give the tip a title)
		/// </summary>
		public TooltipIcon TitleIcon
		{
               get {return m_titleIcon;}
               set {m_titleIcon = value;}
		}
  
		/// <summary>
		/// Setting this value has no effect
		/// </summary>
		public bool Activate
		{
			set {}
		}

		/// <summary>
		/// Show the tip, at the specified location
		/// </summary>
		public Point Location
		{
			set 
			{
				// X goes in the low word and Y in the high word. For example, X=100 and Y=200 give
				// (200 << 16) | 100 = 13107300.
				int tempLong = MAKELONG(value.X, value.Y);
				IntPtr wordVal = new IntPtr(tempLong);
				SendMessage(m_tool.Handle, TTM_TRACKPOSITION, 0, wordVal);

			}
		}
    }
}
