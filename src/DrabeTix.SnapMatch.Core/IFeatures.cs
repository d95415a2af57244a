using System.Collections;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for an Feature and its functionality in a special container.
	/// </summary>
	public interface IFeatures :  IEnumerable
	{
		/// <summary>
		/// Add al new  Feature.
		/// </summary>
		/// <param name="feature">New Feature</param>
		void Add(Feature feature);

		/// <summary>
		/// Add a feature given by its string for a document.
		/// </summary>
		/// <param name="featureString">Feature string.</param>
		/// <param name="documentId">Document id.</param>
		void AddFeature(string featureString, int documentId);

		/// <summary>
		/// Allocation size used for feature container. Grown in size when expanded.
		/// </summary>
		int AllocSize { get; }

		/// <summary>
		/// Binary search for a Feature in the container.
		/// </summary>
		/// <param name="feat"><see cref="Feature"> to search</see></param>
		/// <returns>index of founded Feature or -1 if not existing.</returns>
		int BinarySearch(Feature feat);

		/// <summary>
		/// Clear the  Features container.
		/// </summary>
		void Clear();

		/// <summary>
		/// Try to compress the  Features by eliminating extremly rare  Features.
		/// </summary>
		/// <returns>Compressed  Features.</returns>
		IFeatures CompressFeatures();

		/// <summary>
		/// Determines whether a  Feature is in the  Features container.
		/// </summary>
		/// <param name="value"><see cref="Feature"> to check</see></param>
		/// <returns>true if founded, else false.</returns>
		bool Contains(Feature value);

		/// <summary>
		/// Copy  Features into value-array.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">Start index for target array.</param>
		void CopyTo(Feature[] array, int index);

		/// <summary>
		/// Number of Features in the container.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Searches for the specified <see cref="Feature"> and returns the zero-based index of the first occurrence within the <see cref="IFeatures"> container</see>.
		/// </summary>
		/// <param name="value"><see cref="Feature"> to check</see>, can be null</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire <see cref="IFeatures"> container</see>, if found; otherwise, 1.</returns>
		int IndexOf(Feature value);

		/// <summary>
		/// Inserts an element into the<see cref="IFeatures"> container</see> at the specified index. 
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="feature"><see cref="Feature"> to insert</see></param>
		void Insert(int index, Feature feature);

		/// <summary>
		/// Gets a value indicating whether the<see cref="IFeatures"> container</see> is read-only.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Packs the internal index of the container; its exact effect depends on the implementing
		/// class.
		/// </summary>
		void PackIndex();

		/// <summary>
		/// Read/write into stream
		/// </summary>
		/// <param name="stream">Stream to write to or read from</param>
		/// <param name="write">true for write, to read</param>
		void ReadWrite(Stream stream, bool write);

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="Feature">Feature</see> from a <see cref="IFeatures">container instance.</see>
		/// </summary>
		/// <param name="value"><see cref="Feature">Feature</see> to remove, can be null</param>
		/// <returns>true if found and removed, else false</returns>
		bool Remove(Feature value);

		/// <summary>
		/// Removes the element at the specified index of the <see cref="IFeatures">container</see>.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Removes references to the given document id from the features.
		/// </summary>
		void RemoveDocumentId(int documentId);

		/// <summary>
		/// Only for test purpose.
		/// </summary>
		void TestRemove();
		/// <summary>
		/// Gets or sets the <see cref="Features">Features</see> with the specified index.
		/// </summary>
		Feature this[int index] { get; set; }

        /// <summary>
        /// Writes the contents of the container to the given path.
        /// </summary>
        void Dump(string path);
	}
}
