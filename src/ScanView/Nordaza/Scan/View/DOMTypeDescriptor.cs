using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.ScanCore;
using Nordaza.Clients.CommonLibrary;


namespace Nordaza.Scan.View
{
	/// <summary>
	/// Provides properties values for the property browser
	/// </summary>
	internal class DOMTypeDescriptor : System.ComponentModel.TypeConverter, 
		ICustomTypeDescriptor, IDisposable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selection">The selected documents</param>
		/// <param name="groupSettings">The group settings</param>
		/// <param name="batchSettings">The batch settings</param>
		/// <param name="folderSettings">The folder settings</param>
		/// <param name="indexSettings">The index settings</param>
		public DOMTypeDescriptor(IDocumentSelection selection, IGroupSettings groupSettings, 
			IScanBatchSettings batchSettings, IScanFolderSettings folderSettings,
			IndexSettings indexSettings)
		{
			m_documentSelection = selection;
			m_groupSettings = groupSettings;
			m_batchSettings = batchSettings;
			m_folderSettings = folderSettings;
			m_indexSettings = indexSettings;
		}


		#region Implementation helpers

		/// <summary>
		/// Document selection
		/// </summary>
		private IDocumentSelection Selection { get { return m_documentSelection; } }

		/// <summary>
		/// Group settings
		/// </summary>
		private IGroupSettings GroupSettings { get { return m_groupSettings; } }

		/// <summary>
		/// Batch Settings
		/// </summary>
		private IScanBatchSettings BatchSettings { get { return m_batchSettings; } }

		/// <summary>
		/// Folder Settings
		/// </summary>
		private IScanFolderSettings FolderSettings { get { return m_folderSettings; } }


		#region BasePagePropertyDescriptor

		protected class BasePagePropertyDescriptor : SimplePropertyDescriptor
		{
			private static string m_pageString;
			private string m_propertyName;

			static BasePagePropertyDescriptor()
			{
				m_pageString = StringTable.GetString("Page");
			}

			public BasePagePropertyDescriptor(string name)
				: this(name, typeof(IPage).GetProperty(name).PropertyType)
			{
			}

			public BasePagePropertyDescriptor(string name, Type returnType)
				: base(typeof(IPage), name, returnType)
			{
				m_propertyName = name;
			}

			public override object GetValue(object component) 
			{
				return this.GetValue(component);
			}

			public virtual object GetPageValue(IPage page)
			{
				// default implementation: use reflection
				return page.GetType().GetProperty(m_propertyName).GetValue(page, null);
			}

			public virtual void SetPageValue(IPage page, object value)
			{
				// default implementation: use reflection
				page.GetType().GetProperty(m_propertyName).SetValue(page, value, null);
			}

			public override void SetValue(object component, object value)
			{
				if (component is DOMTypeDescriptor)
				{
					IDocumentSelection selection = (component as DOMTypeDescriptor).Selection;
					// All pages of all selected documents are written under one write lock. The
					// first exception marks the whole stock change for rollback, so a partial
					// update is not kept, and later pages are not visited.
					using (new StockWriteLock(selection.PersistentStock))
					{
						try
						{
							foreach (IDocument document in selection)
							{
								foreach (IPage page in selection.GetPageSelection(document))
								{
									SetPageValue(page, value);
								}
							}
						}
						catch (Exception x)
						{
							Trace.WriteLine("error: "+x.Message);
							selection.PersistentStock.MarkForRollback();
							return;
						}
					}
				}
				else
				{
					Trace.WriteLine("BasePagePropertyDescriptor.SetValue_NullReferenceError: "
						+"component is not of DOMTypeDescriptor type.",
						"2.LOGSEV");
				}
			}

			public override bool IsReadOnly
			{
				get { return true; }
			}

			public override AttributeCollection Attributes
			{
				get
				{
					return new AttributeCollection(
						new CategoryAttribute(m_pageString)
						);
				}
			}
		} // class BasePagePropertyDescriptor

		#endregion


		#region PageFormatPropertyDescriptor

		protected class PageFormatPropertyDescriptor : BasePagePropertyDescriptor
		{
			public PageFormatPropertyDescriptor()
				: base(StringTable.GetString("Paper format"), typeof(string))
			{
			}

			public override object GetValue(object component)
			{
				return DOMTypeDescriptor.PageCommonProperties.PaperFormat;
			}
		} // class PageFormatPropertyDescriptor

		#endregion


		#region PageBitDepthPropertyDescriptor

		protected class PageBitDepthPropertyDescriptor : BasePagePropertyDescriptor
		{
			public PageBitDepthPropertyDescriptor()
				: base(StringTable.GetString("Color depth"), typeof(string))
			{
			}

			public override object GetValue(object component)
			{
				return DOMTypeDescriptor.PageCommonProperties.ColorDepth;
			}
		} // class PageBitDepthPropertyDescriptor

		#endregion


		#region PageSizePropertyDescriptor

		protected class PageSizePropertyDescriptor : BasePagePropertyDescriptor
		{
			public PageSizePropertyDescriptor()
				: base(StringTable.GetString("Size"), typeof(string))
			{
			}

			public override object GetValue(object component)
			{
				return DOMTypeDescriptor.PageCommonProperties.PageSize;
			}
		} // class PageSizePropertyDescriptor

		#endregion


		#region PageResolutionPropertyDescriptor

		protected class PageResolutionPropertyDescriptor : BasePagePropertyDescriptor
		{
			public PageResolutionPropertyDescriptor()
				: base(StringTable.GetString("Resolution"), typeof(string))
			{
			}

			public override object GetValue(object component)
			{
				return DOMTypeDescriptor.PageCommonProperties.Resolution;
			}
		} // class PageResolutionPropertyDescriptor

		#endregion


		#region PageEndorserPropertyDescriptor

		protected class PageEndorserPropertyDescriptor : BasePagePropertyDescriptor
		{
			public PageEndorserPropertyDescriptor()
				: base(StringTable.GetString("Endorser"), typeof(string))
			{
			}

			public override void SetPageValue(IPage page, object value)
			{
				// Pages without a binary "ATTRIBUTES" attribute, or where the endorser cannot be
				// set, are skipped without error. The other selected pages are still written.
				AttrBinary attr = page["ATTRIBUTES"] as AttrBinary;
				if (attr == null)
					return;
				byte[] newAttrBytes = AttributesWrapper.SetAttribute(attr.Data, "Endorser", value) as byte[];
				if (newAttrBytes == null)
					return;
				attr.Data = newAttrBytes;
				// The shown endorser is set from the value written, so the grid shows the new text
				// before the next recomputation.
				DOMTypeDescriptor.PageCommonProperties.Endorser = value.ToString();
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override object GetValue(object component)
			{
				return DOMTypeDescriptor.PageCommonProperties.Endorser;
			}
		} // class PageEndorserPropertyDescriptor

		#endregion


		#region BaseDocumentPropertyDescriptor

		protected class BaseDocumentPropertyDescriptor : SimplePropertyDescriptor
		{
			private string m_propertyName;

			public BaseDocumentPropertyDescriptor(string name, string propname)
				: this(name, propname, typeof(IDocument).GetProperty(propname).PropertyType)
			{
			}
		
			public BaseDocumentPropertyDescriptor(string name, string propname, Type returnType)
				: base(typeof(IDocument), name, returnType)
			{
				m_propertyName = propname;
			}

			public override object GetValue(object component)
			{
				// When no component or no selection is available, this returns null. Otherwise the
				// shared value comes from the overload without a document, which in the derived
				// descriptors reads the static common values.
				if (component == null)
					return null;
				if (component is DOMTypeDescriptor)
				{
					IDocumentSelection Selection = (component as DOMTypeDescriptor).Selection;
					if (Selection == null)
						return null;
					object value = GetDocumentValue(Selection.PersistentStock,
						(component as DOMTypeDescriptor).GroupSettings,
						(component as DOMTypeDescriptor).BatchSettings,
						(component as DOMTypeDescriptor).FolderSettings);
					return value;
				}
				else
				{
					Trace.WriteLine("BaseDocumentPropertyDescriptor.GetValue_NullReferenceError: "
						+"component is not of DOMTypeDescriptor type.",
						"2.LOGSEV");
				}
				return null;
			}

			public override void SetValue(object component, object value)
			{
				if (component is DOMTypeDescriptor)
				{
					IDocumentSelection selection = (component as DOMTypeDescriptor).Selection;
					using (new StockWriteLock(selection.PersistentStock))
					{
						try
						{
							foreach (IDocument document in selection)
							{
								SetDocumentValue(document, value);
							}
							// inform about the changes to update all aspects
							selection.DocumentPropertyChanged();
						}
						catch (Exception x)
						{
							Trace.WriteLine("error: "+x.Message);
							selection.PersistentStock.MarkForRollback();
							return;
						}
					}
				}
				else
				{
					Trace.WriteLine("BaseDocumentPropertyDescriptor.SetValue_NullReferenceError: "
						+"component is not of DOMTypeDescriptor type.",
						"2.LOGSEV");
				}
			}

			public override AttributeCollection Attributes
			{
				get
				{
					return new AttributeCollection(
						new CategoryAttribute(StringTable.GetString("Document"))
						);
				}
			}

			/// <summary>
			/// this method gets performed on the first element of a selection only
			/// if custom handling is needed (like for groups), only override this function; 
			/// the rest is handled automaticly by PropertyDescriptor.
			/// </summary>
			/// <param name="stock"></param>
			/// <param name="document"></param>
			/// <param name="groupSettings"></param>
			/// <param name="batchSettings"></param>
			/// <param name="folderSettings"></param>
			/// <returns></returns>
			public virtual object GetDocumentValue(IPersistentStock stock, IDocument document, IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// default implementation: use reflection
				return document.GetType().GetProperty(m_propertyName).GetValue(document, null);
			}
			
			/// <summary>
			/// this method is called when no document is selected
			/// </summary>
			/// <param name="groupSettings"></param>
			/// <param name="batchSettings"></param>
			/// <param name="folderSettings"></param>
			/// <returns></returns>
			public virtual object GetDocumentValue(IPersistentStock stock, IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// default implementation: return empty string value
				return String.Empty;
			}

			public virtual void SetDocumentValue(IDocument document, object value)
			{
				// default implementation: use reflection
				document.GetType().GetProperty(m_propertyName).SetValue(document, value, null);
			}
		} // class BaseDocumentPropertyDescriptor

		#endregion


		#region DocumentGroupPropertyDescriptor

		private class DocumentGroupPropertyDescriptor : BaseDocumentPropertyDescriptor
		{
			/// <summary>
			/// The Persistent Stock
			/// </summary>
			private IPersistentStock m_stock;
			/// <summary>
			/// The group settings
			/// </summary>
			private IGroupSettings m_groupSettings;

			/// <summary>
			/// Constructor
			/// </summary>
			public DocumentGroupPropertyDescriptor(string name, string propname)
				: base(name, propname)
			{
			}

			/// <summary>
			/// Overrides the Converter Property.
			/// </summary>
			public override TypeConverter Converter		
			{
				get
				{
					// A new converter is made each time with the stock and settings captured by
					// the last GetDocumentValue call. Before that call both are null.
					return new GroupList(m_stock, m_groupSettings);
				}
			}

			/// <summary>
			/// Returns the value for the group.
			/// </summary>
			/// <param name="stock">The persistent Stock</param>
			/// <param name="document">The document</param>
			/// <param name="groupSettings">The group settings</param>
			/// <returns>The group displayed string</returns>
			public override object GetDocumentValue(IPersistentStock stock, 
				IDocument document, IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_groupSettings = groupSettings;
 
				return DisplayNameConvertor.GroupToDisplayString(document.Group);
			}

			/// <summary>
			/// Returns the group value common to the selection
			/// </summary>
			/// <param name="stock">The persistent stock</param>
			/// <param name="groupSettings">The group settings</param>
			/// <returns>The group displayed string</returns>
			public override object GetDocumentValue(IPersistentStock stock, 
				IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_groupSettings = groupSettings;
				return DOMTypeDescriptor.DocumentCommonProperties.groupValue;
			}

			/// <summary>
			/// Sets the document group to the selected group value
			/// </summary>
			/// <param name="document">The document</param>
			/// <param name="value">The group displayed string</param>
			public override void SetDocumentValue(IDocument document, object value)
			{
				// The shown common value is set from the group as stored after conversion, not
				// from the raw input, so it matches what a later read would show.
				document.Group = DisplayNameConvertor.GroupFromDisplayString(value.ToString());
				DOMTypeDescriptor.DocumentCommonProperties.groupValue =
					DisplayNameConvertor.GroupToDisplayString(document.Group);			
			}

			/// <summary>
			/// Overrides the IsReadOnly Property.
			/// </summary>
			public override bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Helper class representing the available groups.
			/// </summary>
			private class GroupList : StringConverter
			{				
				/// <summary>
				/// The Persistent Stock
				/// </summary>
				private IPersistentStock m_stock;						
				/// <summary>
				/// he group settings
				/// </summary>
				private IGroupSettings m_groupSettings;

				/// <summary>
				/// Constructor
				/// </summary>
				public GroupList(IPersistentStock stock, IGroupSettings groupSettings)
				{
					m_stock = stock;
					m_groupSettings = groupSettings;
				}			
	
				/// <summary>
				/// Overridden. Returns true if control is represented as a pop-up combobox
				/// </summary>
				/// <param name="context"></param>
				/// <returns>The result</returns>
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				/// <summary>
				/// Returns the group strings
				/// </summary>
				/// <param name="context"></param>
				/// <returns>The group strings</returns>
				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{				
					return new StandardValuesCollection(new GroupEnumerator().Enumerate(m_groupSettings, m_stock));
				}

				/// <summary>
				/// for standarad values only
				/// </summary>
				/// <param name="context"></param>
				/// <returns>not exlusive</returns>
				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{				
					// Not exclusive, so the user may type a name that is not in the list.
					return false;
				}
			} // class GroupList
		} // class DocumentGroupPropertyDescriptor

		#endregion


		#region DocumentScanBatchPropertyDescriptor
		
		private class DocumentScanBatchPropertyDescriptor : BaseDocumentPropertyDescriptor
		{
			private IPersistentStock m_stock;
			private IScanBatchSettings m_batchSettings;

			public DocumentScanBatchPropertyDescriptor(string name, string propname)
				: base(name, propname)
			{
			}

			public override TypeConverter Converter		
			{
				get 
				{
					return new BatchList(m_stock, m_batchSettings);
				}
			}

			public override object GetDocumentValue(IPersistentStock stock, 
				IDocument document, IGroupSettings groupSettings, 
				IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_batchSettings = batchSettings;

				return DisplayNameConvertor.BatchToDispalyString(document.ScanBatch);
			}

			public override object GetDocumentValue(IPersistentStock stock, 
				IGroupSettings groupSettings, 
				IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_batchSettings = batchSettings;
				return DOMTypeDescriptor.DocumentCommonProperties.batchValue;
			}


			public override void SetDocumentValue(IDocument document, object value)
			{
				document.ScanBatch = DisplayNameConvertor.BatchFromDispalyString(value.ToString());
				DOMTypeDescriptor.DocumentCommonProperties.batchValue = 
					DisplayNameConvertor.BatchToDispalyString(document.ScanBatch);		
			}

			public override bool IsReadOnly
			{
				get 
				{
					return false;
				}
			}

			private class BatchList : StringConverter
			{
				private IPersistentStock m_stock;
				private IScanBatchSettings m_batchSettings;

				/// <summary>
				/// Constructor
				/// </summary>
				public BatchList(IPersistentStock stock, IScanBatchSettings batchSettings)
				{
					m_stock = stock;
					m_batchSettings = batchSettings;
				}

				/// <summary>
				/// Overridden. Returns true if control is represented as a pop-up combobox
				/// </summary>
				/// <param name="context"></param>
				/// <returns></returns>
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				/// <summary>
				/// Returns the batch strings
				/// </summary>
				/// <param name="context"></param>
				/// <returns></returns>
				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{			
					return new StandardValuesCollection(new BatchEnumerator().Enumerate(m_batchSettings, m_stock));						
				}

				/// <summary>
				/// for standarad values only
				/// </summary>
				/// <param name="context"></param>
				/// <returns></returns>
				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{				
					return false;
				}
			} // class BatchList
		} // class DocumentScanBatchPropertyDescriptor

		#endregion


		#region DocumentScanFolderPropertyDescriptor

		/// <summary>
		/// Overrides the DocumentScanFolderPropertyDescriptor class.
		/// </summary>
		private class DocumentScanFolderPropertyDescriptor : BaseDocumentPropertyDescriptor
		{			
			/// <summary>
			/// The Persistent Stock
			/// </summary>
			private IPersistentStock m_stock;
			/// <summary>
			/// The Folder Settings
			/// </summary>
			private IScanFolderSettings m_folderSettings;

			/// <summary>
			/// Constructor
			/// </summary>
			public DocumentScanFolderPropertyDescriptor(string name, string propname)
				: base(name, propname)
			{
			}

			/// <summary>
			/// Overrides the Converter Property.
			/// </summary>
			public override TypeConverter Converter		
			{
				get 
				{
					return new FolderList(m_stock, m_folderSettings);
				}
			}

			/// <summary>
			/// Returns the value for the scan folder.
			/// </summary>
			/// <param name="stock">The persistent stock</param>
			/// <param name="document">The document</param>
			/// <param name="groupSettings">The group settings</param>
			/// <param name="batchSettings">The batch settings</param>
			/// <param name="folderSettings">The folder settings</param>
			/// <returns>The document scan folder</returns>
			public override object GetDocumentValue(IPersistentStock stock, 
				IDocument document, IGroupSettings groupSettings, 
				IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_folderSettings = folderSettings;

				return DisplayNameConvertor.FolderToDispalyString(document.ScanFolder);
			}

			/// <summary>
			/// Returns the folder value common to the selection
			/// </summary>
			/// <param name="stock">The persistent stock</param>
			/// <param name="groupSettings">The group settings</param>
			/// <param name="batchSettings">The batch settings</param>
			/// <param name="folderSettings">The folder settings</param>
			public override object GetDocumentValue(IPersistentStock stock, 
				IGroupSettings groupSettings, 
				IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				// members are used for listing purpo×ses
				m_stock = stock;
				m_folderSettings = folderSettings;
				return DOMTypeDescriptor.DocumentCommonProperties.folderValue;
			}

			/// <summary>
			/// Sets the scan folder to the selcted folder value.
			/// </summary>
			/// <param name="document">The document</param>
			/// <param name="value">The scan folder displayed string</param>
			public override void SetDocumentValue(IDocument document, object value)
			{
				document.ScanFolder = DisplayNameConvertor.FolderFromDispalyString(value.ToString());
				DOMTypeDescriptor.DocumentCommonProperties.folderValue =
					DisplayNameConvertor.FolderToDispalyString(document.ScanFolder);
			}

			/// <summary>
			/// Overrides the IsReadOnly Property.
			/// </summary>
			public override bool IsReadOnly
			{
				get 
				{
					return false;
				}
			}

			/// <summary>
			/// The helper class representing the availabale folders.
			/// </summary>
			private class FolderList : StringConverter
			{
				/// <summary>
				/// The Persistent Stock
				/// </summary>
				private IPersistentStock m_stock;
				/// <summary>
				/// The Folder Settings
				/// </summary>
				private IScanFolderSettings m_folderSettings;

				/// <summary>
				/// Constructor
				/// </summary>
				/// <param name="stock">The persistent stock</param>
				/// <param name="settings">The folder settings</param>
				public FolderList(IPersistentStock stock, IScanFolderSettings settings)
				{
					m_stock = stock;
					m_folderSettings = settings;
				}			

				/// <summary>
				/// Overridden. Returns true if control is represented as a pop-up combobox
				/// </summary>
				/// <param name="context"></param>
				/// <returns>The result</returns>
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				/// <summary>
				/// Returns the folder string array
				/// </summary>
				/// <param name="context"></param>
				/// <returns>The folder strings</returns>
				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{			
					return new StandardValuesCollection(new FolderEnumerator().Enumerate(m_folderSettings, m_stock));								
				}

				/// <summary>
				/// for standarad values only
				/// </summary>
				/// <param name="context"></param>
				/// <returns>not exlcusive</returns>
				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{				
					return false;
				}
			} // class FolderList
		} // class DocumentScanFolderPropertyDescriptor

		#endregion


		#region DocumentIndexPropertyDescriptor

		/// <summary>
		/// Overrides the DocumentIndexPropertyDescriptor Class.
		/// </summary>
		private class DocumentIndexPropertyDescriptor : BaseDocumentPropertyDescriptor, IDisposable
		{
			private IndexSettings m_indexSettings;

			/// <summary>
			/// Constructor
			/// </summary>
			public DocumentIndexPropertyDescriptor(IndexSettings indexSettings)
				: base(StringTable.GetString("Index"), "Index", typeof(string))
			{
				m_indexSettings = indexSettings;
				// The index can be edited only when the settings allow manual changes. Changed
				// keeps this flag current while the descriptor is alive.
				m_bReadOnly = !m_indexSettings.ModifyManual;
				m_indexSettings.Changed += new EventHandler(IndexSettingsChanged);
			} // public DocumentIndexPropertyDescriptor


			/// <summary>
			/// Get the document index
			/// </summary>
			/// <param name="stock">The Persistent Stock</param>
			/// <param name="document">The document</param>
			/// <param name="groupSettings">The group settings</param>
			/// <param name="batchSettings">The batch settings</param>
			/// <param name="folderSettings">The folder settings</param>
			/// <returns>The displayed string</returns>
			public override object GetDocumentValue(IPersistentStock stock, IDocument document, IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				return DisplayNameConvertor.IndexToDisplayString(document.DocumentIndex);
			} // public override object GetDocumentValue


			/// <summary>
			/// Returns the value for the document index
			/// </summary>
			/// <param name="stock">The Persistent Stock</param>
			/// <param name="groupSettings">The Group Settings</param>
			/// <param name="batchSettings">The Batch Settings</param>
			/// <param name="folderSettings">The Scan Settings</param>
			/// <returns>The index value common to the selection</returns>
			public override object GetDocumentValue(IPersistentStock stock, IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings)
			{
				return DOMTypeDescriptor.DocumentCommonProperties.indexValue;
			} // public override object GetDocumentValue


			/// <summary>
			/// Sets the document index
			/// </summary>
			/// <param name="document">The document</param>
			/// <param name="value">The displayed index value</param>
			public override void SetDocumentValue(IDocument document, object value)
			{
				string errortext;
				string index = value.ToString();

				// exclude if index has not changed
				if (index == DisplayNameConvertor.IndexToDisplayString(document.DocumentIndex))
					return;

				// Validate may rewrite the index text, which is passed by ref. If it fails, the
				// error box is shown once for each selected document that fails, and that document
				// is left unchanged, without rollback.
				if (((IIndexBehaviorSettings)m_indexSettings).Validate(ref index, out errortext))
				{
					string group;
					// A trailing NUL character is an older encoding of the separator and is
					// dropped before conversion.
					if (index.Length > 0 && index[index.Length-1] == 0)
						// alte Kodierung des Trennzeichens '\0'
						group = DisplayNameConvertor.GroupFromDisplayString(index.Substring(0,index.Length-1));
					else
						group = DisplayNameConvertor.GroupFromDisplayString(index);

					document.DocumentIndex = DocumentIndexByUserFactory.Index(group);
					DOMTypeDescriptor.DocumentCommonProperties.indexValue =
						DisplayNameConvertor.IndexToDisplayString(document.DocumentIndex);
				}
				else
				{
					MessageBox.Show(errortext, Caption.EnterpriseScan, 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			} // public override void SetDocumentValue


			/// <summary>
			/// Notifies Index Property Change
			/// </summary>
			public void IndexSettingsChanged(object sender, EventArgs e)
			{
				m_bReadOnly = !m_indexSettings.ModifyManual;
			} // void IndexSettingsChanged



			/// <summary>
			/// Overridden to provide read-only index descriptor or 'modify manual' permissions.
			/// </summary>
			public override bool IsReadOnly
			{
				get
				{
					return m_bReadOnly;
				}
			}

			private bool m_bReadOnly;


			#region IDisposable implementation

			public void Dispose()
			{
				Dispose(true);
			}

			protected void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Removing a new delegate works because delegates compare equal by target and
					// method. This unhooks the handler added in the constructor, so the settings
					// object no longer keeps this descriptor alive.
					m_indexSettings.Changed -= new EventHandler(IndexSettingsChanged);				
				}
			}

			#endregion
		} // class DocumentIndexPropertyDescriptor

		#endregion


		/// <summary>
		/// Works out which document fields are the same across the selection. The first document
		/// read becomes the reference, and each following one can only clear a bCommon flag, never
		/// set it again. Update then writes the display strings into the static fields that the
		/// document descriptors read.
		/// </summary>
		private class DocumentCommonProperties
		{
			public static string groupValue = null;
			public static string batchValue = null;
			public static string folderValue = null;
			public static string indexValue = String.Empty;

			IDocumentIndex refDocumentIndex;

			bool bUpdated;
			bool bCommonGroup = true;
			bool bCommonBatch = true;
			bool bCommonFolder = true;
			bool bCommonIndex = true;
			string refGroupValue = String.Empty;
			string refBatchValue = String.Empty;
			string refFolderValue = String.Empty;
			string refIndexValue = String.Empty;

			public void GetProperties(IDocument document)
			{
				if (document == null)
					return;
				
				// optimization: if all is common already, do not bother to calculate ...
				if (!bCommonGroup && !bCommonBatch && !bCommonFolder && !bCommonIndex)
					return;
				
				string documentGroup = document.Group;
				string documentBatch = document.ScanBatch;
				string documentFolder = document.ScanFolder;
				// Matching is done on the index string. refDocumentIndex keeps the first
				// document's index object, because Update formats the display text from that
				// object and not from the string.
				string documentIndex = String.Copy(document.DocumentIndex.Index);
				
				if (!bUpdated)
				{
					refGroupValue = documentGroup;
					refBatchValue = documentBatch;
					refFolderValue = documentFolder;
					refIndexValue = documentIndex;
					refDocumentIndex = document.DocumentIndex;
					
					bUpdated = true;
				}
				
				// Comparison ignores case, so "A1" and "a1" count as the same group. The shown
				// value is then taken from the first document's spelling.
				if (bCommonGroup  && !refGroupValue.Equals(documentGroup, StringComparison.InvariantCultureIgnoreCase))
					bCommonGroup = false;
				
				if (bCommonBatch  && !refBatchValue.Equals(documentBatch, StringComparison.InvariantCultureIgnoreCase))
					bCommonBatch = false;
				
				if (bCommonFolder && !refFolderValue.Equals(documentFolder, StringComparison.InvariantCultureIgnoreCase))
					bCommonFolder = false;
				
				if (bCommonIndex  && !refIndexValue.Equals(documentIndex, StringComparison.InvariantCultureIgnoreCase))
					bCommonIndex = false;
			}

			public void Update()
			{
				// Without at least one document read, the reference values are meaningless, so the
				// static fields keep whatever they held before.
				if (!bUpdated)
					return; //noch nix gelesen

				// A field that differs across the selection is shown by passing null to the
				// converter, which gives the converter's display for no common value.
				if (bCommonGroup)
					groupValue = DisplayNameConvertor.GroupToDisplayString(refGroupValue);
				else
					groupValue = DisplayNameConvertor.GroupToDisplayString(null);

				if (bCommonBatch)
					batchValue = DisplayNameConvertor.BatchToDispalyString(refBatchValue);
				else
					batchValue = DisplayNameConvertor.BatchToDispalyString(null);

				if (bCommonFolder)
					folderValue = DisplayNameConvertor.FolderToDispalyString(refFolderValue);
				else
					folderValue = DisplayNameConvertor.FolderToDispalyString(null);

				if (bCommonIndex)
					indexValue = DisplayNameConvertor.IndexToDisplayString(refDocumentIndex);
				else
					indexValue = DisplayNameConvertor.GroupToDisplayString(null);
			}

			public void Clear()
			{
				groupValue = DisplayNameConvertor.GroupToDisplayString(null);
				batchValue = DisplayNameConvertor.BatchToDispalyString(null);
				folderValue = DisplayNameConvertor.FolderToDispalyString(null);
				indexValue = DisplayNameConvertor.GroupToDisplayString(null);
			}
		} // class DocumentCommonProperties


		/// <summary>
		/// Works out which page attributes all selected pages share. The first page with an image
		/// sets the reference values, and each later page can only clear a bCommon flag. Update
		/// writes an empty string for anything that is not shared.
		/// </summary>
		private class PageCommonProperties
		{
			public static string Endorser;
			public static string PaperFormat;
			public static string Resolution;
			public static string PageSize;
			public static string ColorDepth;
			
			object commonValueEndorser;

			Hashtable m_ColorStrings = new Hashtable();

			bool bUpdated;

			bool bCommonEndorser = true;
			bool bCommonSize = true;
			bool bCommonResolution = true;
			bool bCommonBitsPerSample = true;

			System.Drawing.Size commonValueSize = System.Drawing.Size.Empty;
			int commonValueResX = -1;
			int commonValueResY = -1;
			int commonValueBitsPerSample = -1;

			public object GetPageValueEndorser(IPage page)
			{
				AttrBinary attr = page["ATTRIBUTES"] as AttrBinary;
				if (attr == null)
					return null;
				else
					return AttributesWrapper.GetAttribute(attr.Data, "Endorser");
			}

			public object GetPageValuePaperFormat(IPage page)
			{
				return Nordaza.Scan.View.PaperSize.GetFormat(
					(int)Math.Round((double)page.Image.Size.Width / page.Image.ResolutionX * 25.4),
					(int)Math.Round((double)page.Image.Size.Height / page.Image.ResolutionY * 25.4));
			}

			/// <summary>
			/// Pixels divided by dpi give inches, and times 25.4 gives millimetres, rounded to
			/// whole numbers. For example, 2480 px at 300 dpi gives 8.27 in, which is 210 mm. A
			/// resolution of zero gives a non-finite double before the int cast.
			/// </summary>
			public string GetPageValuePaperFormat(Size size, int resX, int resY)
			{
				return Nordaza.Scan.View.PaperSize.GetFormat(
					(int)Math.Round((double)size.Width / resX * 25.4),
					(int)Math.Round((double)size.Height / resY * 25.4));
			}

			public object GetPageValueResolution(IPage page)
			{
				return String.Format(
					StringTable.GetString("{0} x {1} dpi"),
					page.Image.ResolutionX, page.Image.ResolutionY);
			}

			public string GetPageValueResolution(int resX, int resY)
			{
				return String.Format(
					StringTable.GetString("{0} x {1} dpi"),
					resX, resY);
			}

			public object GetPageValueSize(IPage page)
			{
				int width = (int)Math.Round((double)page.Image.Size.Width / page.Image.ResolutionX * 25.4);
				int height = (int)Math.Round((double)page.Image.Size.Height / page.Image.ResolutionY * 25.4);
				// convert to the size in the current units
				Nordaza.Clients.Measures.MeasureConverter conv = new Nordaza.Clients.Measures.MeasureConverter();
				string fmt;
				if (conv.Type == Nordaza.Clients.Measures.MeasureTypes.METRIC)
				{
					fmt = StringTable.GetString("{0} x {1} mm");
				}
				else
				{
					fmt = StringTable.GetString("{0:0.0} x {1:0.0} inches");
				}
				return String.Format(
					fmt,
					conv.LoMetric2MeasureExt(width * 10),
					conv.LoMetric2MeasureExt(height * 10),
					conv.Name);
			}

			/// <summary>
			/// Sizes are rounded to whole millimetres first, then multiplied by 10 into tenths of a
			/// millimetre for the converter. For example, 210 mm becomes 2100, which is about 8.3
			/// in when inch units are selected.
			/// </summary>
			public string GetPageValueSize(Size size, int resX, int resY)
			{
				int width = (int)Math.Round((double)size.Width / resX * 25.4);
				int height = (int)Math.Round((double)size.Height / resY * 25.4);
				// convert to the size in the current units
				Nordaza.Clients.Measures.MeasureConverter conv = new Nordaza.Clients.Measures.MeasureConverter();
				string fmt;
				if (conv.Type == Nordaza.Clients.Measures.MeasureTypes.METRIC)
				{
					fmt = StringTable.GetString("{0} x {1} mm");
				}
				else
				{
					fmt = StringTable.GetString("{0:0.0} x {1:0.0} inches");
				}
				return String.Format(
					fmt,
					conv.LoMetric2MeasureExt(width * 10),
					conv.LoMetric2MeasureExt(height * 10),
					conv.Name);
			}

			public object GetPageValueColorDepth(IPage page)
			{
				m_ColorStrings[1] = StringTable.GetString("1 bit (2 colors)");
				m_ColorStrings[8] = StringTable.GetString("8 bit (256 colors)");
				m_ColorStrings[24] = StringTable.GetString("24 bit (16 mil. colors)");
				m_ColorStrings[32] = StringTable.GetString("32 bit (16 mil. colors)");
			
				return m_ColorStrings[page.Image.BitsPerSample];
			}

			/// <summary>
			/// Only 1, 8, 24 and 32 bits have a text. The table is refilled on every call, so the
			/// texts follow the current string table.
			/// </summary>
			public string GetPageValueColorDepth(int bitsPerSample)
			{
				m_ColorStrings[1] = StringTable.GetString("1 bit (2 colors)");
				m_ColorStrings[8] = StringTable.GetString("8 bit (256 colors)");
				m_ColorStrings[24] = StringTable.GetString("24 bit (16 mil. colors)");
				m_ColorStrings[32] = StringTable.GetString("32 bit (16 mil. colors)");
			
				return m_ColorStrings[bitsPerSample].ToString();
			}

			private IAttrImage GetImageShown(IPage page, IDocumentSelection selection)
			{
				if (selection.PersistentStock.UseColorImage)
					return page["RawBytes"] as IAttrImage;
				else
					return page.Image;
			}

			/// <summary>
			/// A page counts as PDF when its raw colour bytes begin with "%PDF", ignoring case. The
			/// buffer must be longer than the four marker bytes, and pages without colour data are
			/// never treated as PDF.
			/// </summary>
			private bool PageIsTransparentPdf(IPage page)
			{
				if (page.Image.ColorDataAvailable)
				{
					byte[] bytes = page.Image.GetRawBytes();
					string pdfHdr = "%PDF";
					if (bytes.Length > pdfHdr.Length)
					{
						string marker = System.Text.Encoding.ASCII.GetString(bytes, 0, pdfHdr.Length);
						if (String.Compare(pdfHdr, marker, StringComparison.OrdinalIgnoreCase) == 0)
							return true;
					}
				}
				return false;
			}
		
			public void GetProperties(IDocumentSelection documentSelection, IDocument document, ref bool isAnyPageTransparentPDF)
			{	
				if (documentSelection == null || document == null)
					return;
				
				// optimization: if all is common already, do not bother to calculate ...
				if (!bCommonSize && !bCommonResolution && !bCommonBitsPerSample && !bCommonEndorser)
					return;
				
				IAttrImage image;
				
				// The transparent-PDF check runs before the early return. This lets a later page
				// still raise the flag after all other fields have already stopped matching within
				// this document. Pages in documents reached after all flags are cleared are
				// skipped by the check at the top of the method.
				foreach (IPage page in documentSelection.GetPageSelection(document))
				{
					if (PageIsTransparentPdf(page))
						isAnyPageTransparentPDF = true;
					
					// optimization: if all is common already, do not bother to calculate ...
					if (!bCommonSize && !bCommonResolution && !bCommonBitsPerSample && !bCommonEndorser)
						return;
					
					// The image that is compared is the one the stock shows: the "RawBytes"
					// attribute when colour images are in use, otherwise page.Image. A page with
					// no such image is ignored for every field, including the endorser.
					image = GetImageShown(page, documentSelection);
					
					if (image != null)
					{
						Size size = image.Size;
								
						// The first page with an image sets the reference values and is then
						// compared with itself. For that page, only a missing endorser attribute
						// can clear a flag, because a null endorser clears bCommonEndorser.
						if (!bUpdated)
						{
							commonValueEndorser = GetPageValueEndorser(page);
							commonValueSize = size;
							commonValueResX = image.ResolutionX;
							commonValueResY = image.ResolutionY;
							commonValueBitsPerSample = image.BitsPerSample;

							bUpdated = true;
						}
								
						if (bCommonEndorser)
						{
							object commonValue = GetPageValueEndorser(page);
							if (commonValue == null || !commonValueEndorser.Equals(commonValue))
								bCommonEndorser = false;
						}

						if (bCommonSize)
						{
							if (commonValueSize.Height != size.Height || commonValueSize.Width != size.Width)
								bCommonSize = false;
						}
							
						if (bCommonResolution)
						{
							if (commonValueResX != image.ResolutionX || commonValueResY != image.ResolutionY)
								bCommonResolution = false;
						}
		
						if (bCommonBitsPerSample)
						{
							if (commonValueBitsPerSample != image.BitsPerSample)
								bCommonBitsPerSample = false;
						}
	
						image = null; // do not use as a src for copy
					}
				}
			}

			public void Update(bool isAnyPageTransparentPDF)
			{	
				if (!bUpdated)
					return;
				
				if (bCommonEndorser && commonValueEndorser != null)
					Endorser = commonValueEndorser.ToString();
				else
					Endorser = "";
			
				// If any page is a PDF, resolution, paper format, size and colour depth are all
				// blanked even when they matched. The endorser is still shown.
				if (bCommonResolution && !isAnyPageTransparentPDF)
					Resolution = GetPageValueResolution(commonValueResX, commonValueResY);
				else
					Resolution = "";
						
				// Paper format and size are derived from pixel size divided by resolution, so both
				// must be shared.
				if (bCommonResolution && bCommonSize && !isAnyPageTransparentPDF)
				{
					PaperFormat = GetPageValuePaperFormat(commonValueSize, commonValueResX, commonValueResY);
					PageSize = GetPageValueSize(commonValueSize, commonValueResX, commonValueResY);
				}
				else
				{
					PaperFormat = "";
					PageSize = "";
				}
						
				if (bCommonBitsPerSample && !isAnyPageTransparentPDF)
					ColorDepth = GetPageValueColorDepth(commonValueBitsPerSample);
				else
					ColorDepth = "";
			}

			public void Clear()
			{
				Endorser = "";
				Resolution = "";
				PaperFormat = "";
				PageSize = "";
				ColorDepth = "";
			}
		} // class PageCommonProperties


		/// <summary>
		/// builds all properties 
		/// </summary>
		private void GetAllProperties()
		{
			if(m_documentSelection == null)
			{
				return;
			}

			// does not automaticlly refresh
			DocumentCommonProperties pd = new DocumentCommonProperties();
			PageCommonProperties cd = new PageCommonProperties();

			// The selection is only read here under a read lock. Any exception is swallowed, so a
			// pass that fails part way still leaves the statics from the previous pass, or a
			// partly refreshed set.
			using (new StockReadLock(m_documentSelection.PersistentStock))
			{
				try
				{
					// An empty selection resets every shown value to the "no common value"
					// display. It does not leave the values from the last selection.
					if (m_documentSelection.Count == 0)
					{
						pd.Clear();
						cd.Clear();
					}
					else
					{	
						bool isAnyPageTransparentPDF = false;
						foreach (IDocument document in m_documentSelection)
						{
							// Deleted documents are left out, so they neither set the reference
							// values nor break the common match. If every selected document is
							// deleted, nothing is read, both Update calls return at once, and the
							// earlier shown values stay.
							if (document.DocState != Nordaza.Scan.Indexing.DocState.Deleted)
							{
								pd.GetProperties(document);
								cd.GetProperties(m_documentSelection, document, ref isAnyPageTransparentPDF);
							}
						}
									
						pd.Update();
						cd.Update(isAnyPageTransparentPDF);
					}
				}
				catch
				{
					// reader lock cannot be promoted to writer
				}
			}
			pd = null;
			cd = null;
		}
		#endregion


		#region ICustomTypeDescriptor
		/// <summary>
		/// Build up the Property Descriptors
		/// </summary>
		/// <returns>PropertyDescriptorCollection that contains all properties</returns>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{			
			// Each call makes a new index descriptor, and that descriptor subscribes to
			// IndexSettings.Changed. The previous one is disposed first to remove its handler, so
			// handlers do not pile up on the settings object.
			if (m_descIndex != null)
			{
				m_descIndex.Dispose();
			}	
			m_descIndex = new DocumentIndexPropertyDescriptor(m_indexSettings);

			PropertyDescriptor pdGroup;
			pdGroup = new DocumentGroupPropertyDescriptor(StringTable.GetString("Group"), "Group");
			PropertyDescriptor pdBatch = 
				new DocumentScanBatchPropertyDescriptor(StringTable.GetString("ScanBatch"), "ScanBatch");
			PropertyDescriptor pdFolder = 
				new DocumentScanFolderPropertyDescriptor(StringTable.GetString("ScanFolder"), "ScanFolder");

			PageBitDepthPropertyDescriptor pdPaperFormat = new PageBitDepthPropertyDescriptor();
			PageSizePropertyDescriptor pdPageSize = new PageSizePropertyDescriptor();
			PageResolutionPropertyDescriptor pdPageResolution = new PageResolutionPropertyDescriptor();
			PageFormatPropertyDescriptor pdPageFormat = new PageFormatPropertyDescriptor();
			PageEndorserPropertyDescriptor pdPageEndorser = new PageEndorserPropertyDescriptor();

			// the common values are only calculated on every second call
			// of this method
			Count++;
			// The shared values are recomputed only on every second call, because Count is static
			// and is reset to zero after each recomputation. Calls made in between return
			// descriptors that still read the values from the previous pass. Count is shared by
			// all instances, so two descriptors that are alive together advance the same counter.
			if(Count > 1)
			{
				// some extra work to get the right dual-images info in the properties...
				GetAllProperties();
				Count = 0;
			}

			// This order is the order handed to the grid.
			return new PropertyDescriptorCollection(new PropertyDescriptor[] 
							{m_descIndex, 
							pdGroup, 
							pdBatch,
							pdFolder,
							pdPageEndorser,
							pdPageFormat,
							pdPageResolution,
							pdPageSize,
							pdPaperFormat });
		}

		#endregion properties

	
		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			// Only the index descriptor holds an event subscription. The other descriptors are
			// made fresh on each GetProperties call and need no cleanup.
			if (disposing && m_descIndex != null)
			{
				m_descIndex.Dispose();
				m_descIndex = null;
			}		
		}

		#endregion


		#region Default implementations

		public TypeConverter GetConverter() {return null;}

		public EventDescriptorCollection GetEvents(Attribute[] attributes) {return null;}

		public EventDescriptorCollection GetEvents() {return EventDescriptorCollection.Empty;}

		public string GetComponentName() {return null;}

		/// <summary>
		/// Every descriptor receives this object as its component, and their GetValue and SetValue
		/// depend on that cast.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd) {return this;}

		public AttributeCollection GetAttributes() {return new AttributeCollection(null);}

		public PropertyDescriptorCollection GetProperties() {return null;}

		public object GetEditor(Type editorBaseType) {return null;}

		public PropertyDescriptor GetDefaultProperty() {return null;}

		public EventDescriptor GetDefaultEvent() {return null;}

		public string GetClassName() {return null;}		

		#endregion


		#region Member variables
		private IDocumentSelection m_documentSelection;
		private IGroupSettings m_groupSettings;
		private IScanBatchSettings m_batchSettings;
		private IScanFolderSettings m_folderSettings;
		private IndexSettings m_indexSettings;
		private DocumentIndexPropertyDescriptor m_descIndex;
		private static int Count = 0;
		#endregion
	}
}
