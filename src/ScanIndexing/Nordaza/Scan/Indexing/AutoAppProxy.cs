/*
 * Holds the state shared with an archiving run: the selected documents, document counts, skip and
 * stop flags, an error message and the user's UI language. Every value except the language is a
 * plain get/set property that callers read and write. The language is read lazily from the current
 * thread's UI culture and then cached.
 */
namespace Nordaza.Scan.Indexing
{
	public class AutoAppProxy
	{
		private int m_DocumentCount;
		private int m_DocumentStackCount;
		private bool m_skipDocument ;
		private bool m_stopArchiving ;
		private bool m_stopArchivingSilent ;
		private string m_errorMessage;
		private int m_LCID;
		private Nordaza.Scan.DocumentModel.IDocumentSelection m_SelectedDocuments;
		#region construction /destruction
		public AutoAppProxy()
		{
			// Both counts start at -1 and stay there until a caller assigns them.
			m_DocumentCount = -1;
			m_DocumentStackCount = -1;
			m_SelectedDocuments = null;
			m_skipDocument = false;
			m_stopArchiving = false;
			m_stopArchivingSilent = false;
			m_errorMessage = "";
			// -1 is an invalid value. So, this is the init.
			m_LCID = -1;
		}
		#endregion
		#region public properties
		public Nordaza.Scan.DocumentModel.IDocumentSelection ArchivingDocuments
		{
			get{return m_SelectedDocuments;}
			set{m_SelectedDocuments = value;}
		}
		public int DocumentStackCount
		{
			get{return m_DocumentStackCount;}
			set{m_DocumentStackCount = value;}
		}
		public int DocumentCount
		{
			get{return m_DocumentCount;}
			set{m_DocumentCount = value;}
		}
		public bool SkipDocument
		{
			get{return m_skipDocument;}
			set{m_skipDocument = value;}
		}
		public bool StopArchiving
		{
			get{return m_stopArchiving;}
			set{m_stopArchiving = value;}
		}
		public bool StopArchivingSilent
		{
			get{return m_stopArchivingSilent;}
			set{m_stopArchivingSilent = value;}
		}
		public string ErrorMessage
		{
			get{return m_errorMessage;}
			set{m_errorMessage = value;}
		}
		public int UserLanguage
		{
			// Computed on first read and cached; a result of 0 from a failed lookup is also
			// cached, since only -1 triggers a new lookup.
			get{if (m_LCID == -1)
					m_LCID = DetermineLCID();
				return m_LCID;}
		}
		#endregion
		#region private methods
		private int DetermineLCID()
		{
			try
			{
				return System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
			}
			catch
			{
				return 0; // invariant culture.
			}
		}

		#endregion
	}
}
