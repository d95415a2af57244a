/*
 * Per-page outcome of a processing script, handed back through ISeparationAction: whether to
 * separate, delete or mark the page for delete, whether to update document properties, and the
 * index, group, batch and folder names to apply. The parameterless instance reports false for
 * every flag and null for every name.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	[ComVisible(true)]
	[Guid("71406FE9-AD6A-4b34-853A-201E51595C45")]
	public class SeparationAction : ISeparationAction
	{
		private bool m_Delete;
		private bool m_Separate;
		private bool m_MarkDelete;
		private bool m_Update;
		private string m_Index;
		private string m_Group;
		private string m_Batch;
		private string m_Folder;

		public SeparationAction()
		{			
		}

		/// <summary>
		/// This overload leaves the update flag false; Execute builds its result with the
		/// eight-argument form below.
		/// </summary>
		public SeparationAction(bool separate, bool del, bool mark, string index, string group, string batch, string folder)
		{
			m_Separate=separate;
			m_Delete=del;
			m_MarkDelete=mark;
			m_Index=index;
			m_Group=group;
			m_Batch=batch;
			m_Folder=folder;
		}

		public SeparationAction(bool separate, bool del, bool mark, string index, string group, string batch, string folder, bool update)
		{
			m_Separate=separate;
			m_Delete=del;
			m_MarkDelete=mark;
			m_Index=index;
			m_Group=group;
			m_Batch=batch;
			m_Folder=folder;
			m_Update = update;
		}

		#region ISeparationAction Members

		public bool Delete()
		{
			return m_Delete;
		}

		public bool Separate()
		{
			return m_Separate;
		}

		public bool MarkDelete() {
			return m_MarkDelete;
		}

		public string DocumentIndex()
		{
			return m_Index;
		}

		public string DocumentGroup()
		{
			return m_Group;
		}

		public string DocumentBatch()
		{
			return m_Batch;
		}

		public string DocumentFolder()
		{
			return m_Folder;
		}

		#endregion

		#region ISeparationAction Members


		public bool Update()
		{
			return m_Update;
		}

		#endregion
	}


}
