/*
 * Receives the image view's event calls through the _WelrilixImageViewEvents interface and passes
 * each one on to a delegate held in a matching public field. Every interface method checks its own
 * field and, if it holds a delegate, calls it with the same arguments. If the field is null, the
 * event is dropped and the method returns without effect. The fields are public, so code outside
 * the class attaches or detaches handlers by assigning them directly. The public cookie field is
 * kept alongside them.
 */
using System.Runtime.InteropServices;

namespace RensaNor
{
    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated for COM, so COM callers see
    /// the object only through the interfaces it implements, here _WelrilixImageViewEvents. FHidden
    /// marks the type as hidden in a type library.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _WelrilixImageViewEvents_SinkHelper : _WelrilixImageViewEvents
    {
        /// <summary>
        /// Each field holds one delegate, which may be a combined multicast delegate, and only that
        /// delegate receives the event. Assigning a new delegate replaces the old one rather than
        /// adding to it.
        /// </summary>
        public _WelrilixImageViewEvents_ClickEventHandler m_ClickDelegate;

        public _WelrilixImageViewEvents_MouseMoveEventHandler m_MouseMoveDelegate;

        public _WelrilixImageViewEvents_LButtonDownEventHandler m_LButtonDownDelegate;

        public _WelrilixImageViewEvents_LButtonUpEventHandler m_LButtonUpDelegate;

        public _WelrilixImageViewEvents_RButtonDownEventHandler m_RButtonDownDelegate;

        public _WelrilixImageViewEvents_RButtonUpEventHandler m_RButtonUpDelegate;

        public _WelrilixImageViewEvents_KeyDownEventHandler m_KeyDownDelegate;

        public _WelrilixImageViewEvents_UnloadImageEventHandler m_UnloadImageDelegate;

        public _WelrilixImageViewEvents_LoadImageEventHandler m_LoadImageDelegate;

        public _WelrilixImageViewEvents_DrawingPositionEventHandler m_DrawingPositionDelegate;

        public _WelrilixImageViewEvents_DrawingSizeEventHandler m_DrawingSizeDelegate;

        public _WelrilixImageViewEvents_DrawingSelectEventHandler m_DrawingSelectDelegate;

        public _WelrilixImageViewEvents_DrawingUnselectEventHandler m_DrawingUnselectDelegate;

        public _WelrilixImageViewEvents_DrawingRemoveEventHandler m_DrawingRemoveDelegate;

        public _WelrilixImageViewEvents_DrawingDoubleClickEventHandler m_DrawingDoubleClickDelegate;

        public _WelrilixImageViewEvents_PipetteEventHandler m_PipetteDelegate;

        public _WelrilixImageViewEvents_KeyUpEventHandler m_KeyUpDelegate;

        /// <summary>
        /// Starts at 0 from the constructor. Being public, it is set and read by code outside this
        /// class.
        /// </summary>
        public int m_dwCookie;

		public void Click(int a, int b)
		{
			if (m_ClickDelegate != null)
			{
				m_ClickDelegate(a, b);
				return;
			}

		}

		public void MouseMove(int a, int b, int c)
		{
			if (m_MouseMoveDelegate != null)
			{
				m_MouseMoveDelegate(a, b, c);
				return;
			}

		}

		public void LButtonDown(int a, int b, int c)
		{
			if (m_LButtonDownDelegate != null)
			{
				m_LButtonDownDelegate(a, b, c);
				return;
			}

		}

		public void LButtonUp(int a, int b, int c)
		{
			if (m_LButtonUpDelegate != null)
			{
				m_LButtonUpDelegate(a, b, c);
				return;
			}

		}

		public void RButtonDown(int a, int b, int c)
		{
			if (m_RButtonDownDelegate != null)
			{
				m_RButtonDownDelegate(a, b, c);
				return;
			}

		}

		public void RButtonUp(int a, int b, int c)
		{
			if (m_RButtonUpDelegate != null)
			{
				m_RButtonUpDelegate(a, b, c);
				return;
			}

		}

		/// <summary>
		/// The handler receives c as an out argument, so under C# rules it cannot read the value
		/// passed in and must assign c before returning. That value is what the caller gets back.
		/// With no handler attached, c keeps the caller's value.
		/// </summary>
		public void KeyDown(int a, int b, ref int c)
		{
			if (m_KeyDownDelegate != null)
			{
				m_KeyDownDelegate(a, b, out c);
				return;
			}

		}

		public void UnloadImage()
		{
			if (m_UnloadImageDelegate != null)
			{
				m_UnloadImageDelegate();
				return;
			}

		}

		public void LoadImage()
		{
			if (m_LoadImageDelegate != null)
			{
				m_LoadImageDelegate();
				return;
			}

		}

		public void DrawingPosition(MetaImage a, DrawingObject b)
		{
			if (m_DrawingPositionDelegate != null)
			{
				m_DrawingPositionDelegate(a, b);
				return;
			}

		}

		public void DrawingSize(MetaImage a, DrawingObject b)
		{
			if (m_DrawingSizeDelegate != null)
			{
				m_DrawingSizeDelegate(a, b);
				return;
			}

		}

		public void DrawingSelect(MetaImage a, DrawingObject b)
		{
			if (m_DrawingSelectDelegate != null)
			{
				m_DrawingSelectDelegate(a, b);
				return;
			}

		}

		public void DrawingUnselect(MetaImage a, DrawingObject b)
		{
			if (m_DrawingUnselectDelegate != null)
			{
				m_DrawingUnselectDelegate(a, b);
				return;
			}

		}

		public void DrawingRemove(MetaImage a, DrawingObject b)
		{
			if (m_DrawingRemoveDelegate != null)
			{
				m_DrawingRemoveDelegate(a, b);
				return;
			}

		}

		public void DrawingDoubleClick(MetaImage a, DrawingObject b)
		{
			if (m_DrawingDoubleClickDelegate != null)
			{
				m_DrawingDoubleClickDelegate(a, b);
				return;
			}

		}

		public void Pipette(int a, int b, int c)
		{
			if (m_PipetteDelegate != null)
			{
				m_PipetteDelegate(a, b, c);
				return;
			}

		}

		/// <summary>
		/// Follows the same pattern as KeyDown: the handler must assign c, and c is left as passed
		/// in when no handler is attached.
		/// </summary>
		public void KeyUp(int a, int b, ref int c)
		{
			if (m_KeyUpDelegate != null)
			{
				m_KeyUpDelegate(a, b, out c);
				return;
			}

		}

        /// <summary>
        /// Being internal, the sink can only be created from code in this assembly. Every handler
        /// starts out null, so the sink ignores all events until a delegate is assigned to one of
        /// the fields.
        /// </summary>
        internal _WelrilixImageViewEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ClickDelegate = null;
			m_MouseMoveDelegate = null;
			m_LButtonDownDelegate = null;
			m_LButtonUpDelegate = null;
			m_RButtonDownDelegate = null;
			m_RButtonUpDelegate = null;
			m_KeyDownDelegate = null;
			m_UnloadImageDelegate = null;
			m_LoadImageDelegate = null;
			m_DrawingPositionDelegate = null;
			m_DrawingSizeDelegate = null;
			m_DrawingSelectDelegate = null;
			m_DrawingUnselectDelegate = null;
			m_DrawingRemoveDelegate = null;
			m_DrawingDoubleClickDelegate = null;
			m_PipetteDelegate = null;
			m_KeyUpDelegate = null;
		}
    }
}
