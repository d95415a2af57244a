/*
 * Bridges a COM image view's event interface to .NET events on its hosting control.
 * AxWelrilixImageViewEventMulticaster implements RensaNor._WelrilixImageViewEvents. Each callback
 * packs its arguments into an event-args object and calls the matching Raise method on the
 * AxWelrilixImageView it was built with, passing that control as sender. KeyDown and KeyUp are the
 * only callbacks that send data back: they copy the handled flag from the args into their ref
 * parameter after the handlers have run.
 */
namespace AxRensaNor
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    //=== AxHost types =======================================================================

    // event args for _WelrilixImageViewEvents::Click
    public class _WelrilixImageViewEvents_ClickEvent {
        
        /// <summary>
        /// Click coordinates, copied unchanged from the callback into public fields that handlers
        /// read directly.
        /// </summary>
        public int x;
        public int y;

        public _WelrilixImageViewEvents_ClickEvent(int x, int y) {
            this.x = x;
            this.y = y;
        }
    }

    // event layer hook-into-connection-point class
    [ClassInterface(ClassInterfaceType.None)]
    public class AxWelrilixImageViewEventMulticaster  : RensaNor._WelrilixImageViewEvents
    {
        /// <summary>
        /// Set once by the constructor and used by every callback, so a null parent makes each
        /// callback throw NullReferenceException.
        /// </summary>
        private AxWelrilixImageView parent;

        public AxWelrilixImageViewEventMulticaster(AxWelrilixImageView parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Passes parent, not the multicaster, as sender, so subscribers see the control that
        /// raised the event.
        /// </summary>
        public virtual void Click(int x, int y) { 
            _WelrilixImageViewEvents_ClickEvent e = new _WelrilixImageViewEvents_ClickEvent(x, y);
            parent.RaiseOnClickEvent(parent, e);
        }

        /// <summary>
        /// The mouse-move and button callbacks follow the Click pattern, adding the buttons value
        /// without changing it.
        /// </summary>
        public virtual void MouseMove(int x, int y, int buttons) { 
            _WelrilixImageViewEvents_MouseMoveEvent e = new _WelrilixImageViewEvents_MouseMoveEvent(x, y, buttons);
            parent.RaiseOnMouseMoveEvent(parent, e);
        }

        public virtual void LButtonDown(int x, int y, int buttons) { 
            _WelrilixImageViewEvents_LButtonDownEvent e = new _WelrilixImageViewEvents_LButtonDownEvent(x, y, buttons);
            parent.RaiseOnLButtonDown(parent, e);
        }

        public virtual void LButtonUp(int x, int y, int buttons) { 
            _WelrilixImageViewEvents_LButtonUpEvent e = new _WelrilixImageViewEvents_LButtonUpEvent(x, y, buttons);
            parent.RaiseOnLButtonUp(parent, e);
        }

        public virtual void RButtonDown(int x, int y, int buttons) { 
            _WelrilixImageViewEvents_RButtonDownEvent e = new _WelrilixImageViewEvents_RButtonDownEvent(x, y, buttons);
            parent.RaiseOnRButtonDown(parent, e);
        }

        public virtual void RButtonUp(int x, int y, int buttons) { 
            _WelrilixImageViewEvents_RButtonUpEvent e = new _WelrilixImageViewEvents_RButtonUpEvent(x, y, buttons);
            parent.RaiseOnRButtonUp(parent, e);
        }

        /// <summary>
        /// handled is assigned only after RaiseOnKeyDownEvent returns, so whatever a handler leaves
        /// in e.handled reaches the COM caller through the ref parameter. Assigning it before the
        /// raise would return the value from before any handler ran.
        /// </summary>
        public virtual void KeyDown(int keyCode, int shift, ref int handled) { 
            _WelrilixImageViewEvents_KeyDownEvent e = new _WelrilixImageViewEvents_KeyDownEvent(keyCode, shift);
            parent.RaiseOnKeyDownEvent(parent, e);
            handled = e.handled;
        }

        /// <summary>
        /// The load and unload notifications carry no data, so a plain EventArgs is sent.
        /// </summary>
        public virtual void UnloadImage() { 
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnUnloadImage(parent, e);
        }

        public virtual void LoadImage() { 
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnLoadImage(parent, e);
        }

        /// <summary>
        /// The drawing callbacks hand the image and drawing-object references to their args
        /// objects; handlers get the same instances the callback received.
        /// </summary>
        public virtual void DrawingPosition(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingPositionEvent e = new _WelrilixImageViewEvents_DrawingPositionEvent(image, drawingObject);
            parent.RaiseOnDrawingPosition(parent, e);
        }

        public virtual void DrawingSize(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingSizeEvent e = new _WelrilixImageViewEvents_DrawingSizeEvent(image, drawingObject);
            parent.RaiseOnDrawingSize(parent, e);
        }

        public virtual void DrawingSelect(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingSelectEvent e = new _WelrilixImageViewEvents_DrawingSelectEvent(image, drawingObject);
            parent.RaiseOnDrawingSelect(parent, e);
        }

        public virtual void DrawingUnselect(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingUnselectEvent e = new _WelrilixImageViewEvents_DrawingUnselectEvent(image, drawingObject);
            parent.RaiseOnDrawingUnselect(parent, e);
        }

        public virtual void DrawingRemove(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingRemoveEvent e = new _WelrilixImageViewEvents_DrawingRemoveEvent(image, drawingObject);
            parent.RaiseOnDrawingRemove(parent, e);
        }

        public virtual void DrawingDoubleClick(RensaNor.MetaImage image, RensaNor.DrawingObject drawingObject) { 
            _WelrilixImageViewEvents_DrawingDoubleClickEvent e = new _WelrilixImageViewEvents_DrawingDoubleClickEvent(image, drawingObject);
            parent.RaiseOnDrawingDoubleClick(parent, e);
        }

        /// <summary>
        /// The colour arrives as an int and is passed on without conversion.
        /// </summary>
        public virtual void Pipette(int x, int y, int color) { 
            _WelrilixImageViewEvents_PipetteEvent e = new _WelrilixImageViewEvents_PipetteEvent(x, y, color);
            parent.RaiseOnPipette(parent, e);
        }

        /// <summary>
        /// Same write-back order as KeyDown: the caller sees the handled value the handlers left,
        /// not the one before the raise.
        /// </summary>
        public virtual void KeyUp(int keyCode, int shift, ref int handled) { 
            _WelrilixImageViewEvents_KeyUpEvent e = new _WelrilixImageViewEvents_KeyUpEvent(keyCode, shift);
            parent.RaiseOnKeyUpEvent(parent, e);
            handled = e.handled;
        }
    }
}
