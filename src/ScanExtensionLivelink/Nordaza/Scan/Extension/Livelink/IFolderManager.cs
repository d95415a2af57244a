/*
 * COM-visible naming and folder contract for an export. Each name getter and CreateFolder receives
 * the same export config, indexing values, document and transaction, so names and folders can be
 * built from indexing data. VolID and ID expose a volume and node pair. The root, dynamic-folder
 * and object-type getters take only the config.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.Extension;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Extension.Livelink
{
	[Guid("DBBF30EC-589E-4d5c-BEB9-42592892F61A")]
	[ComVisible(true)]
	public interface IFolderManager
	{
		string	GetDocumentName( IExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction );

		string	GetWorkflowName( IExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction );

        string GetBpmSubjectName(IExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction);

		string	GetFolderName( IExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction );

		void CreateFolder( IExportLivelinkConfig config, IIndexingValues indexingValues, IDocument document, ITransaction transaction );
		
		long VolID
		{
			get;
		}
		
		long ID
		{
			get;
		}

		string GetRootNodeID ( IExportLivelinkConfig config );

		string GetRootVolID ( IExportLivelinkConfig config );

		string GetDynamicFolder( IExportLivelinkConfig config );

		string GetObjectType( IExportLivelinkConfig config );
		
		bool FetchBarcodeValues (int nBarcodeValue);
				
	}
}
