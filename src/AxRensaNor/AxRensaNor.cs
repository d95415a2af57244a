/*
 * Defines plain argument objects and matching delegate types for an image view's events.
 * Mouse-button and mouse-move events carry coordinates and a buttons value, key events carry a key
 * code and shift value, drawing events carry the affected image and drawing object, and the
 * pipette event carries a point and a color. Each argument class only stores its constructor
 * arguments in public fields, and nothing here raises or handles the events. A handler receives
 * the sender and one of these objects through the delegate whose name matches the argument type.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using RensaNor;
namespace AxRensaNor
{
	#region _WelrilixImageViewEvents Support Classes

	/// <summary>
	/// The fields are public and writable. Because the argument is a class passed by reference, a
	/// handler that changes them changes the object the raising code holds.
	/// </summary>
	public  class _WelrilixImageViewEvents_MouseMoveEvent 
	{
		public int x;
		public int y;
		public int buttons;
		/// <summary>
		/// The constructor copies its arguments as given, with no range or sign checks; for
		/// example, (10, 20, 1) yields x = 10, y = 20, buttons = 1.
		/// </summary>
		public _WelrilixImageViewEvents_MouseMoveEvent(int x, int y, int buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}
	}


	/// <summary>
	/// The four button-event classes below share the mouse-move layout but are distinct types, so
	/// each needs its own delegate and one cannot be passed where another is expected.
	/// </summary>
	public class _WelrilixImageViewEvents_LButtonDownEvent 
	{
		public int x;
		public int y;
		public int buttons;
		public _WelrilixImageViewEvents_LButtonDownEvent(int x, int y, int buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}
	}


	public class _WelrilixImageViewEvents_LButtonUpEvent 
	{
		public int x;
		public int y;
		public int buttons;
		public _WelrilixImageViewEvents_LButtonUpEvent(int x, int y, int buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}
	}


	public class _WelrilixImageViewEvents_RButtonDownEvent 
	{
		public int x;
		public int y;
		public int buttons;
		public _WelrilixImageViewEvents_RButtonDownEvent(int x, int y, int buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}
	}


	public class _WelrilixImageViewEvents_RButtonUpEvent 
	{
		public int x;
		public int y;
		public int buttons;
		public _WelrilixImageViewEvents_RButtonUpEvent(int x, int y, int buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}
	}


	public class _WelrilixImageViewEvents_KeyDownEvent 
	{
		public int keyCode;
		public int shift;
		/// <summary>
		/// The constructor does not take handled, so it starts at 0 and changes only when some code
		/// assigns it, typically a handler writing back through the shared reference.
		/// </summary>
		public int handled;
		public _WelrilixImageViewEvents_KeyDownEvent(int keyCode, int shift)
		{
			this.keyCode = keyCode;
			this.shift = shift;
		}
	}


	/// <summary>
	/// The six drawing-event classes share one layout: the image and the drawing object are stored
	/// exactly as passed, with no null check, so handlers should expect null if a caller supplies
	/// it.
	/// </summary>
	public class _WelrilixImageViewEvents_DrawingPositionEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingPositionEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	public class _WelrilixImageViewEvents_DrawingSizeEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingSizeEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	public class _WelrilixImageViewEvents_DrawingSelectEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingSelectEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	public class _WelrilixImageViewEvents_DrawingUnselectEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingUnselectEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	public class _WelrilixImageViewEvents_DrawingRemoveEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingRemoveEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	public class _WelrilixImageViewEvents_DrawingDoubleClickEvent 
	{
		public MetaImage image;
		public DrawingObject drawingObject;
		public _WelrilixImageViewEvents_DrawingDoubleClickEvent(MetaImage image, DrawingObject drawingObject)
		{
			this.image = image;
			this.drawingObject = drawingObject;
		}
	}


	/// <summary>
	/// The color is stored unconverted as a single int, together with the x and y where it was
	/// sampled.
	/// </summary>
	public class _WelrilixImageViewEvents_PipetteEvent 
	{
		public int x;
		public int y;
		public int color;
		public _WelrilixImageViewEvents_PipetteEvent(int x, int y, int color)
		{
			this.x = x;
			this.y = y;
			this.color = color;
		}
	}


	public class _WelrilixImageViewEvents_KeyUpEvent 
	{
		public int keyCode;
		public int shift;
		/// <summary>
		/// As with the key-down class, handled starts at 0 because the constructor leaves it unset.
		/// </summary>
		public int handled;
		public _WelrilixImageViewEvents_KeyUpEvent(int keyCode, int shift)
		{
			this.keyCode = keyCode;
			this.shift = shift;
		}
	}

	#endregion

	#region Event Interface


	/// <summary>
	/// Each delegate takes the sender as object plus one strongly typed argument, so a handler may
	/// need to cast sender to reach the raising control.
	/// </summary>
	public delegate void _WelrilixImageViewEvents_MouseMoveEventHandler(object sender, _WelrilixImageViewEvents_MouseMoveEvent e);

	public delegate void _WelrilixImageViewEvents_LButtonDownEventHandler(object sender, _WelrilixImageViewEvents_LButtonDownEvent e);

	public delegate void _WelrilixImageViewEvents_LButtonUpEventHandler(object sender, _WelrilixImageViewEvents_LButtonUpEvent e);

	public delegate void _WelrilixImageViewEvents_RButtonDownEventHandler(object sender, _WelrilixImageViewEvents_RButtonDownEvent e);

	public delegate void _WelrilixImageViewEvents_RButtonUpEventHandler(object sender, _WelrilixImageViewEvents_RButtonUpEvent e);

	public delegate void _WelrilixImageViewEvents_KeyDownEventHandler(object sender, _WelrilixImageViewEvents_KeyDownEvent e);

	/// <summary>
	/// The drawing-event delegates follow the same (sender, argument) pattern. Their handlers read
	/// the image and drawing object from the argument rather than receiving them as separate
	/// parameters.
	/// </summary>
	public delegate void _WelrilixImageViewEvents_DrawingPositionEventHandler(object sender, _WelrilixImageViewEvents_DrawingPositionEvent e);

	public delegate void _WelrilixImageViewEvents_DrawingSizeEventHandler(object sender, _WelrilixImageViewEvents_DrawingSizeEvent e);

	public delegate void _WelrilixImageViewEvents_DrawingSelectEventHandler(object sender, _WelrilixImageViewEvents_DrawingSelectEvent e);

	public delegate void _WelrilixImageViewEvents_DrawingUnselectEventHandler(object sender, _WelrilixImageViewEvents_DrawingUnselectEvent e);

	public delegate void _WelrilixImageViewEvents_DrawingRemoveEventHandler(object sender, _WelrilixImageViewEvents_DrawingRemoveEvent e);

	public delegate void _WelrilixImageViewEvents_DrawingDoubleClickEventHandler(object sender, _WelrilixImageViewEvents_DrawingDoubleClickEvent e);

	public delegate void _WelrilixImageViewEvents_PipetteEventHandler(object sender, _WelrilixImageViewEvents_PipetteEvent e);

	public delegate void _WelrilixImageViewEvents_KeyUpEventHandler(object sender, _WelrilixImageViewEvents_KeyUpEvent e);

	public delegate void _WelrilixImageViewEvents_ClickEventHandler(object sender, _WelrilixImageViewEvents_ClickEvent e);

	#endregion

}
