#region Using Directives

using System;
using System.Collections.Generic;
using DrabeTix.Art.Kernel;

#endregion // Using Directives
namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// inverted index
    /// </summary>
    public class InvertedIndex
    {
        /// <summary>
        /// True only after a successful Set; Clear and a failed Set reset it, which makes the
        /// engine rebuild the index from the repository.
        /// </summary>
        private bool indexSetManually;

        private IInvertedIndex kernelInvertedIndex = null;

        public InvertedIndex(IInvertedIndex _kernelInvertedIndex)
        {
            kernelInvertedIndex = _kernelInvertedIndex;
            InitMembers();
        }

        /// <summary>
        /// Get whether SetInvertedIndex has been called before
        /// </summary>
        public bool IndexSetManually
        {
            get { return indexSetManually; }
        }

        /// <summary>
        /// Get or set modification count of current inverted index
        /// </summary>
        public int ModificationCount
        {
            // Both directions go straight to the kernel, so the count reflects whatever the kernel
            // currently holds.
            get
            {
                return kernelInvertedIndex.GetModificationCount();
            }
            set
            {
                kernelInvertedIndex.SetModificationCount(value);
            }
        }

        /// <summary>
        /// Get complete index
        /// </summary>
        /// <param name="outModificationCount">Modification count of returned index</param>
        /// <returns>Index</returns>
        public byte[] Get(ref int outModificationCount)
        {
            try
            {
                return kernelInvertedIndex.Get(ref outModificationCount);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }

        /// <summary>
        /// Set complete index and its modification count
        /// </summary>
        /// <param name="invertedIndex">An array or bytes containing the index</param>
        /// <param name="modificationCount">Modification count corresponds to the synonyms and units
        /// defined in the repository</param>
        // false if the modificationCount is not equal to the current instance's one
        public bool Set(byte[] invertedIndex, int modificationCount)
        {
            try
            {
                // The kernel refuses an index whose modification count differs from its own.
                bool res = kernelInvertedIndex.Set(invertedIndex, modificationCount);
                if (res)
                {
                    indexSetManually = true;
                }
                else
                {
                    // A rejected or failed load clears the index so a partly loaded index is never
                    // used and the next check rebuilds it.
                    Clear();
                }

                return res;
            }
            catch (DsArtKernelWrprException e)
            {
                Clear();
                DsArtEngineException.RethrowConvertedException(e);
                return false;
            }
            catch (Exception)
            {
                // Non-kernel exceptions also clear the index and then propagate unchanged.
                Clear();
                throw;
            }
        }

        /// <summary>
        /// Add document index
        /// </summary>
        /// <param name="document">document</param>
        public void AddDocument(DocumentData document)
        {
            try
            {
                kernelInvertedIndex.AddDocument(document.Doc, document.Compiled);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }

        /// <summary>
        /// Find sample candidates for a document
        /// </summary>
        /// <param name="document">document</param>
        /// <returns>Found candidates</returns>
        public List<Interface.ISampleCandidate> FindSampleCandidates(DocumentData document)
        {
            try
            {
                // Kernel results are converted into interface candidates before they leave this
                // class.
                return SampleCandidate.Convert(kernelInvertedIndex.FindSampleCandidates(document.Doc, document.Compiled));
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }


        /// <summary>
        /// Removes a sample document from the index. Used only for testing.
        /// </summary>
        public void RemoveDocument(int documentId)
        {
            try
            {
                kernelInvertedIndex.RemoveDocument(documentId);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }

        /// <summary>
        /// Clear the index
        /// </summary>
        public void Clear()
        {
            try
            {
                kernelInvertedIndex.Clear();
                // The manual flag is reset only after the kernel clear succeeds; if the kernel
                // throws the flag keeps its old value.
                InitMembers();
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }
        private void InitMembers()
        {
            indexSetManually = false;
        }
    }
}
