using System;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	// The coclass interfaces and the event interfaces of the two combo box controls, as the type
	// library import gives them; the classes, sink helpers and event providers use these names.

	[ComImport]
	[Guid("DDF42B8F-62FB-4EE0-B7DC-7A8903615454")]
	[CoClass(typeof(LanguageComboBoxClass))]
	public interface LanguageComboBox : ILanguageComboBox, ILanguageComboBoxEvents_Event
	{
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(ILanguageComboBoxEvents), typeof(ILanguageComboBoxEvents_EventProvider))]
	public interface ILanguageComboBoxEvents_Event
	{
		event ILanguageComboBoxEvents_SelectionChangedEventHandler SelectionChanged;
	}

	[ComImport]
	[Guid("B2F18C66-9A0B-408E-9ACD-790EB294374A")]
	[CoClass(typeof(LogLevelComboBoxClass))]
	public interface LogLevelComboBox : ILogLevelComboBox, ILogLevelComboBoxEvents_Event
	{
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(ILogLevelComboBoxEvents), typeof(ILogLevelComboBoxEvents_EventProvider))]
	public interface ILogLevelComboBoxEvents_Event
	{
		event ILogLevelComboBoxEvents_SelectionChangedEventHandler SelectionChanged;
	}
}
