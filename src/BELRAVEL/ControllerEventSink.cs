/*
 * Defines the dispatch-only callback interface that COM clients implement to receive controller
 * events, and the enum that fixes each callback's dispatch id.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("6B265DFE-E34E-406d-8B12-DB91ED68E435")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IControllerEventSink {
	[DispId((int) DispatchId.IControllerEventSink_FieldValueChanged)]	
	void FieldValueChanged(BELRAVEL.IController control, BELRAVEL.IFieldValueChangedEventArgs e);
	[DispId((int) DispatchId.IControllerEventSink_FieldActivated)]	
	void FieldActivated(BELRAVEL.IController control, BELRAVEL.IFieldActivatedEventArgs e);
	[DispId((int) DispatchId.IControllerEventSink_PageActivated)]	
	void PageActivated(BELRAVEL.IController control, BELRAVEL.IPageActivatedEventArgs e);
	[DispId((int) DispatchId.IControllerEventSink_ConfigurationChanged)]	
	void ConfigurationChanged(BELRAVEL.IController control, BELRAVEL.IConfigurationChangedEventArgs e);
	[DispId((int) DispatchId.IControllerEventSink_FieldActivating)]	
	void FieldActivating(BELRAVEL.IController control, BELRAVEL.IFieldActivatingEventArgs e);
    }

    /// <summary>
    /// The values are the dispatch ids COM clients bind to. The first five count up from 1 in
    /// declaration order, so inserting or reordering members shifts them. TextChanged is pinned at
    /// 20 and matches DispId(20) on INavigatorLabelEventSink.
    /// </summary>
    [ComVisible(true)]
    [Guid("70E603E8-088F-4a05-877E-84BB1A6B73D5")]
    public enum DispatchId {
	IControllerEventSink_FieldValueChanged = 1,
	IControllerEventSink_FieldActivated,
	IControllerEventSink_PageActivated,
	IControllerEventSink_ConfigurationChanged,
	IControllerEventSink_FieldActivating,
	INavigatorLabelEventSink_TextChanged = 20
    }
}
