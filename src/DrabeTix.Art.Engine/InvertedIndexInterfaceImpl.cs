/*
 * Exposes the internal InvertedIndex through the public interface by forwarding each call. Where
 * the index expects document data, the XML document and its compiled bytes are first wrapped in a
 * DocumentData. Dispose is empty, so the wrapper never releases the index it holds.
 */
namespace DrabeTix.Art.Engine
{
	using System.Collections.Generic;
	using XML = DrabeTix.Data.Xml;


	/// <summary>
	/// Implements the IInvertedIndex interface.
	/// </summary>
	internal class InvertedIndexInterfaceImpl : Interface.IInvertedIndex
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public InvertedIndexInterfaceImpl(InvertedIndex _invertedIndex)
		{
			myInvertedIndex = _invertedIndex;
		}

		#region IInvertedIndex implementation
		public void Dispose()
		{
		}

		public void AddDocument(XML.Document doc, byte[] compiledDocument)
		{
			DocumentData dataDocument = new DocumentData(doc, compiledDocument);
			myInvertedIndex.AddDocument(dataDocument);
		}

		public void Clear()
		{
			myInvertedIndex.Clear();
		}

		public List<Interface.ISampleCandidate> FindSampleCandidates(XML.Document doc, byte[] compiledDocument)
		{
			DocumentData dataDocument = new DocumentData(doc, compiledDocument);
			return myInvertedIndex.FindSampleCandidates(dataDocument);
		}

		/// <summary>
		/// The serialized index bytes and the modification count are returned together, and Set
		/// takes them back as a pair.
		/// </summary>
		public byte[] Get(ref int outModificationCount)
		{
			return myInvertedIndex.Get(ref outModificationCount);
		}

		public void RemoveDocument(int documentId)
		{
			myInvertedIndex.RemoveDocument(documentId);
		}

		public bool Set(byte[] invertedIndex, int modificationCount)
		{
			return myInvertedIndex.Set(invertedIndex, modificationCount);
		}

		public int ModificationCount
		{
			get { return myInvertedIndex.ModificationCount; }
			set { myInvertedIndex.ModificationCount = value; }
		}
		#endregion



		private InvertedIndex myInvertedIndex;
	}
}
