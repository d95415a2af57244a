// Stand-in for the rest of the RensaNor COM interop assembly (the type library of the native
// image view controls), which is not in the source: src/RensaNor (078) holds only the event provider of
// the image view and the sink helper of the older view. These are the source interfaces, their
// handler delegates and the event interfaces those files use, in the event order of the sink
// helper; the image, drawing object, grid and view types are in ImageView.cs.
using System;
using System.Runtime.InteropServices;

namespace RensaNor
{
	[ComImport, Guid("F16CBAB0-ACEF-11D1-9270-008029EBE2A3"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _CgkImageViewEvents
	{
		[DispId(1)]
		void Click(int a, int b);
		[DispId(2)]
		void MouseMove(int a, int b, int c);
		[DispId(3)]
		void LButtonDown(int a, int b, int c);
		[DispId(4)]
		void LButtonUp(int a, int b, int c);
		[DispId(5)]
		void RButtonDown(int a, int b, int c);
		[DispId(6)]
		void RButtonUp(int a, int b, int c);
		[DispId(7)]
		void KeyDown(int a, int b, ref int c);
		[DispId(8)]
		void UnloadImage();
		[DispId(9)]
		void LoadImage();
		[DispId(10)]
		void DrawingPosition(MetaImage a, DrawingObject b);
		[DispId(11)]
		void DrawingSize(MetaImage a, DrawingObject b);
		[DispId(12)]
		void DrawingSelect(MetaImage a, DrawingObject b);
		[DispId(13)]
		void DrawingUnselect(MetaImage a, DrawingObject b);
		[DispId(14)]
		void DrawingRemove(MetaImage a, DrawingObject b);
		[DispId(15)]
		void DrawingDoubleClick(MetaImage a, DrawingObject b);
		[DispId(16)]
		void Pipette(int a, int b, int c);
		[DispId(17)]
		void KeyUp(int a, int b, ref int c);
	}

	public delegate void _CgkImageViewEvents_ClickEventHandler(int a, int b);

	public delegate void _CgkImageViewEvents_MouseMoveEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_LButtonDownEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_LButtonUpEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_RButtonDownEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_RButtonUpEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_KeyDownEventHandler(int a, int b, out int c);

	public delegate void _CgkImageViewEvents_UnloadImageEventHandler();

	public delegate void _CgkImageViewEvents_LoadImageEventHandler();

	public delegate void _CgkImageViewEvents_DrawingPositionEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_DrawingSizeEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_DrawingSelectEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_DrawingUnselectEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_DrawingRemoveEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_DrawingDoubleClickEventHandler(MetaImage a, DrawingObject b);

	public delegate void _CgkImageViewEvents_PipetteEventHandler(int a, int b, int c);

	public delegate void _CgkImageViewEvents_KeyUpEventHandler(int a, int b, out int c);

	[ComVisible(false)]
	public interface _CgkImageViewEvents_Event
	{
		void add_Click(_CgkImageViewEvents_ClickEventHandler handler);
		void remove_Click(_CgkImageViewEvents_ClickEventHandler handler);
		void add_MouseMove(_CgkImageViewEvents_MouseMoveEventHandler handler);
		void remove_MouseMove(_CgkImageViewEvents_MouseMoveEventHandler handler);
		void add_LButtonDown(_CgkImageViewEvents_LButtonDownEventHandler handler);
		void remove_LButtonDown(_CgkImageViewEvents_LButtonDownEventHandler handler);
		void add_LButtonUp(_CgkImageViewEvents_LButtonUpEventHandler handler);
		void remove_LButtonUp(_CgkImageViewEvents_LButtonUpEventHandler handler);
		void add_RButtonDown(_CgkImageViewEvents_RButtonDownEventHandler handler);
		void remove_RButtonDown(_CgkImageViewEvents_RButtonDownEventHandler handler);
		void add_RButtonUp(_CgkImageViewEvents_RButtonUpEventHandler handler);
		void remove_RButtonUp(_CgkImageViewEvents_RButtonUpEventHandler handler);
		void add_KeyDown(_CgkImageViewEvents_KeyDownEventHandler handler);
		void remove_KeyDown(_CgkImageViewEvents_KeyDownEventHandler handler);
		void add_UnloadImage(_CgkImageViewEvents_UnloadImageEventHandler handler);
		void remove_UnloadImage(_CgkImageViewEvents_UnloadImageEventHandler handler);
		void add_LoadImage(_CgkImageViewEvents_LoadImageEventHandler handler);
		void remove_LoadImage(_CgkImageViewEvents_LoadImageEventHandler handler);
		void add_DrawingPosition(_CgkImageViewEvents_DrawingPositionEventHandler handler);
		void remove_DrawingPosition(_CgkImageViewEvents_DrawingPositionEventHandler handler);
		void add_DrawingSize(_CgkImageViewEvents_DrawingSizeEventHandler handler);
		void remove_DrawingSize(_CgkImageViewEvents_DrawingSizeEventHandler handler);
		void add_DrawingSelect(_CgkImageViewEvents_DrawingSelectEventHandler handler);
		void remove_DrawingSelect(_CgkImageViewEvents_DrawingSelectEventHandler handler);
		void add_DrawingUnselect(_CgkImageViewEvents_DrawingUnselectEventHandler handler);
		void remove_DrawingUnselect(_CgkImageViewEvents_DrawingUnselectEventHandler handler);
		void add_DrawingRemove(_CgkImageViewEvents_DrawingRemoveEventHandler handler);
		void remove_DrawingRemove(_CgkImageViewEvents_DrawingRemoveEventHandler handler);
		void add_DrawingDoubleClick(_CgkImageViewEvents_DrawingDoubleClickEventHandler handler);
		void remove_DrawingDoubleClick(_CgkImageViewEvents_DrawingDoubleClickEventHandler handler);
		void add_Pipette(_CgkImageViewEvents_PipetteEventHandler handler);
		void remove_Pipette(_CgkImageViewEvents_PipetteEventHandler handler);
		void add_KeyUp(_CgkImageViewEvents_KeyUpEventHandler handler);
		void remove_KeyUp(_CgkImageViewEvents_KeyUpEventHandler handler);
	}

	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _CgkImageViewEvents_SinkHelper : _CgkImageViewEvents
	{
		public int m_dwCookie;
		public _CgkImageViewEvents_ClickEventHandler m_ClickDelegate;
		public _CgkImageViewEvents_MouseMoveEventHandler m_MouseMoveDelegate;
		public _CgkImageViewEvents_LButtonDownEventHandler m_LButtonDownDelegate;
		public _CgkImageViewEvents_LButtonUpEventHandler m_LButtonUpDelegate;
		public _CgkImageViewEvents_RButtonDownEventHandler m_RButtonDownDelegate;
		public _CgkImageViewEvents_RButtonUpEventHandler m_RButtonUpDelegate;
		public _CgkImageViewEvents_KeyDownEventHandler m_KeyDownDelegate;
		public _CgkImageViewEvents_UnloadImageEventHandler m_UnloadImageDelegate;
		public _CgkImageViewEvents_LoadImageEventHandler m_LoadImageDelegate;
		public _CgkImageViewEvents_DrawingPositionEventHandler m_DrawingPositionDelegate;
		public _CgkImageViewEvents_DrawingSizeEventHandler m_DrawingSizeDelegate;
		public _CgkImageViewEvents_DrawingSelectEventHandler m_DrawingSelectDelegate;
		public _CgkImageViewEvents_DrawingUnselectEventHandler m_DrawingUnselectDelegate;
		public _CgkImageViewEvents_DrawingRemoveEventHandler m_DrawingRemoveDelegate;
		public _CgkImageViewEvents_DrawingDoubleClickEventHandler m_DrawingDoubleClickDelegate;
		public _CgkImageViewEvents_PipetteEventHandler m_PipetteDelegate;
		public _CgkImageViewEvents_KeyUpEventHandler m_KeyUpDelegate;

		internal _CgkImageViewEvents_SinkHelper()
		{
		}

		public void Click(int a, int b)
		{
			if (m_ClickDelegate != null)
				m_ClickDelegate(a, b);
		}

		public void MouseMove(int a, int b, int c)
		{
			if (m_MouseMoveDelegate != null)
				m_MouseMoveDelegate(a, b, c);
		}

		public void LButtonDown(int a, int b, int c)
		{
			if (m_LButtonDownDelegate != null)
				m_LButtonDownDelegate(a, b, c);
		}

		public void LButtonUp(int a, int b, int c)
		{
			if (m_LButtonUpDelegate != null)
				m_LButtonUpDelegate(a, b, c);
		}

		public void RButtonDown(int a, int b, int c)
		{
			if (m_RButtonDownDelegate != null)
				m_RButtonDownDelegate(a, b, c);
		}

		public void RButtonUp(int a, int b, int c)
		{
			if (m_RButtonUpDelegate != null)
				m_RButtonUpDelegate(a, b, c);
		}

		public void KeyDown(int a, int b, ref int c)
		{
			if (m_KeyDownDelegate != null)
				m_KeyDownDelegate(a, b, out c);
		}

		public void UnloadImage()
		{
			if (m_UnloadImageDelegate != null)
				m_UnloadImageDelegate();
		}

		public void LoadImage()
		{
			if (m_LoadImageDelegate != null)
				m_LoadImageDelegate();
		}

		public void DrawingPosition(MetaImage a, DrawingObject b)
		{
			if (m_DrawingPositionDelegate != null)
				m_DrawingPositionDelegate(a, b);
		}

		public void DrawingSize(MetaImage a, DrawingObject b)
		{
			if (m_DrawingSizeDelegate != null)
				m_DrawingSizeDelegate(a, b);
		}

		public void DrawingSelect(MetaImage a, DrawingObject b)
		{
			if (m_DrawingSelectDelegate != null)
				m_DrawingSelectDelegate(a, b);
		}

		public void DrawingUnselect(MetaImage a, DrawingObject b)
		{
			if (m_DrawingUnselectDelegate != null)
				m_DrawingUnselectDelegate(a, b);
		}

		public void DrawingRemove(MetaImage a, DrawingObject b)
		{
			if (m_DrawingRemoveDelegate != null)
				m_DrawingRemoveDelegate(a, b);
		}

		public void DrawingDoubleClick(MetaImage a, DrawingObject b)
		{
			if (m_DrawingDoubleClickDelegate != null)
				m_DrawingDoubleClickDelegate(a, b);
		}

		public void Pipette(int a, int b, int c)
		{
			if (m_PipetteDelegate != null)
				m_PipetteDelegate(a, b, c);
		}

		public void KeyUp(int a, int b, ref int c)
		{
			if (m_KeyUpDelegate != null)
				m_KeyUpDelegate(a, b, out c);
		}
	}

	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _WelrilixImageViewEvents
	{
		[DispId(1)]
		void Click(int a, int b);
		[DispId(2)]
		void MouseMove(int a, int b, int c);
		[DispId(3)]
		void LButtonDown(int a, int b, int c);
		[DispId(4)]
		void LButtonUp(int a, int b, int c);
		[DispId(5)]
		void RButtonDown(int a, int b, int c);
		[DispId(6)]
		void RButtonUp(int a, int b, int c);
		[DispId(7)]
		void KeyDown(int a, int b, ref int c);
		[DispId(8)]
		void UnloadImage();
		[DispId(9)]
		void LoadImage();
		[DispId(10)]
		void DrawingPosition(MetaImage a, DrawingObject b);
		[DispId(11)]
		void DrawingSize(MetaImage a, DrawingObject b);
		[DispId(12)]
		void DrawingSelect(MetaImage a, DrawingObject b);
		[DispId(13)]
		void DrawingUnselect(MetaImage a, DrawingObject b);
		[DispId(14)]
		void DrawingRemove(MetaImage a, DrawingObject b);
		[DispId(15)]
		void DrawingDoubleClick(MetaImage a, DrawingObject b);
		[DispId(16)]
		void Pipette(int a, int b, int c);
		[DispId(17)]
		void KeyUp(int a, int b, ref int c);
	}

	public delegate void _WelrilixImageViewEvents_ClickEventHandler(int a, int b);

	public delegate void _WelrilixImageViewEvents_MouseMoveEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_LButtonDownEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_LButtonUpEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_RButtonDownEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_RButtonUpEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_KeyDownEventHandler(int a, int b, out int c);

	public delegate void _WelrilixImageViewEvents_UnloadImageEventHandler();

	public delegate void _WelrilixImageViewEvents_LoadImageEventHandler();

	public delegate void _WelrilixImageViewEvents_DrawingPositionEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_DrawingSizeEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_DrawingSelectEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_DrawingUnselectEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_DrawingRemoveEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_DrawingDoubleClickEventHandler(MetaImage a, DrawingObject b);

	public delegate void _WelrilixImageViewEvents_PipetteEventHandler(int a, int b, int c);

	public delegate void _WelrilixImageViewEvents_KeyUpEventHandler(int a, int b, out int c);
}
