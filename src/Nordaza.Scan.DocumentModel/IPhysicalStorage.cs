using System;
using System.IO ;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{


	#region PhysicalStorageManager interfacce declarations

	/// <summary>
	/// This is the interface for the page-like persistency mechanism of the physical storage.
	/// 
	/// You load a page containing the data referenced by the unique ID. Then you can either read
	/// from this page or write to this page. Once completed you must dipose of the page that commits 
	/// the stream to persistencx store.
	/// 
	/// </summary>
	[ComVisible(true)] 
	[Guid("c291493a-ebb7-34db-93ae-532fae06f94c")]
	public interface IPhysicalStorage: IDisposable
	{
		#region General

		/// <summary>
		/// Gets the stream for the ID for reading.
		/// 
		/// The ID must be a unique ID and represents the page that must be retrieved.
		/// 
		/// </summary>
		/// <param name="uniqueID"></param>
		/// <returns></returns>
		System.IO.Stream GetReadStream(string uniqueID);

		/// <summary>
		/// Gets the stream for the ID for writing.
		/// 
		/// The ID must be a unique ID and represents the page that must be retrieved.
		/// 
		/// </summary>
		/// <param name="uniqueID"></param>
		/// <returns></returns>
		System.IO.Stream GetWriteStream(string uniqueID);

        /// <summary>
		/// Deletes a complete stream.
		/// </summary>
		/// <param name="uniqueID">The ID of the stream that should be deleted.</param>
		void DeleteStream(string uniqueID);


		/// <summary>
		/// Renames a stream.
		/// </summary>
		/// <param name="oldName">The current stream name.</param>
		/// <param name="newName">The new stream name.</param>
		void Rename(string oldName, string newName);


		/// <summary>
		/// Deletes all streams.
		/// </summary>
		void DeleteAllStreams();


		/// <summary>
		/// Deletes all streams matching a certain pattern.
		/// </summary>
		/// <param name="pattern">Example: "OLE2 pict str ?" would delete all OLE2-Objects in OFC </param>
		/// <returns>returns number of successfully deleted streams</returns>
		int DeleteAllStreams(string pattern);

		#endregion General

		
		#region Transactioning

		/// <summary>
		/// Saves all uncommitted changes to the persistence storage. 
		/// </summary>
		/// <remarks>
		/// Each Physical file has an independent commit action; most importantly the
		/// metadata one.
		/// </remarks>
		bool Commit();
		

		/// <summary>
		/// Flushes all uncommitted changes of the persistence storage. 
		/// </summary>
		/// <remarks>
		/// Each Physical file has an independent flush action; most importantly the
		/// metadata one.
		/// </remarks>
		bool Flush();
		
		/// <summary>
		/// Reverts all uncommitted changes. 
		/// </summary>
		void Rollback();
		#endregion Transactioning




		#region DocumentToolStore specific
		/// <summary>
		/// Gets a value indicating if the associated store exists in the places expected.
		/// For instance, for Metadata store indicates if the file metastore.dt exists.
		/// </summary>
		bool Exists{ get ;}


		/// <summary>
		/// Compacts a persistence storage. 
		/// </summary>
		/// <remarks>
		/// All streams are copied to a temp mine and the content stream is swapped to the temp storage
		/// after being refreshed. When a storage reaches the given size then all streams are written to 
		/// a new storage and the old one is deleted and replaced by the new one. Thus the size can only
		/// increase by the size of the biggest stream.
		/// 
		/// Each Physical file has an independent compacting action; most importantly the
		/// metadata one.
		/// </remarks>
		bool CompactStorage(int SizeCheckInMB, bool bStartup, bool MetadataStorage, out bool MDStorageIsEmpty);


		/// <summary>
		/// Recreates a persistence storage. 
		/// </summary>
		/// <remarks>
		/// All streams are copied to a temp mine and the content stream is swapped to the temp storage
		/// after being refreshed. When a storage reaches the given size then all streams are written to 
		/// a new storage and the old one is deleted and replaced by the new one. Thus the size can only
		/// increase by the size of the biggest stream.
		/// 
		/// Each Physical file has an independent compacting action; most importantly the
		/// metadata one.
		/// </remarks>
		bool RecreateStorage();



		/// <summary>
		/// Gets the number of streams in the persistency store.
		/// </summary>
		/// <remarks>
		/// Useful for check if the store connected to the dts file is the same
		/// as the index store connected to OFC.
		/// </remarks>
		int Count{get;}
		#endregion DocumentToolStore specific
	}
	#endregion PhysicalStorage interfacce declarations

}
