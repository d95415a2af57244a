/*
 * Takes SelectionChanged callbacks from the native combo box and passes them on to one managed
 * delegate.
 */
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class ILanguageComboBoxEvents_SinkHelper : ILanguageComboBoxEvents
	{
		/// <summary>
		/// Starts at zero, and this class never changes it.
		/// </summary>
		public int m_dwCookie;

		public ILanguageComboBoxEvents_SelectionChangedEventHandler m_SelectionChangedDelegate;

		internal ILanguageComboBoxEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_SelectionChangedDelegate = null;
		}

		public void SelectionChanged()
		{
			// With no delegate attached, the callback is silently ignored.
			if (m_SelectionChangedDelegate != null)
			{
				m_SelectionChangedDelegate();
			}
		}
	}
}
