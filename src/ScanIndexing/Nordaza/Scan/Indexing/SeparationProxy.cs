/*
 * Three read-only flags for separation, page deletion and marking a page for deletion are exposed
 * to scripts through COM; all start false, and no member of the class sets them.
 */
using System;
using System.Runtime.InteropServices;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.ProcessingPlatform;
using Nordaza.Scan.ScanCore.ProcessingExtension;

namespace Nordaza.Scan.Indexing
{
	[
        ComVisible(true)
	    ,Nordaza.Scan.App.Attributes.ExposeMembers(Nordaza.Scan.App.Attributes.ExposeMembersTarget.AssemblyThatContainsType)
    ]
	public class SeparationProxy
	{
		bool		m_Separate;
		private bool m_DeletePage;
		private bool m_MarkForDelete;

		public SeparationProxy()
		{
		}

		/// <summary>
		/// Values 1 and 2 are distinct bits, so DeletePage | MarkPageForDelete gives 3.
		/// </summary>
		public enum Flags 
		{
			None				=0,
			DeletePage			=1,
			MarkPageForDelete	=2
		}
		public bool SeparationRequried() 
		{
			return m_Separate;
		}
	
		public bool DeletePageRequried 
		{
			get { return m_DeletePage; }
		}

		public bool MarkForDeleteRequried 
		{
			get { return m_MarkForDelete; }
		}
	}
}
