using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Kernel.Xml
{
    /// <summary>
    /// Holds the repository connection settings used by the engine.
    /// </summary>
    public interface IConfiguration : IDisposable
    {
        /// <summary>
        /// Sets the repository name.
        /// </summary>
        /// <param name="computerName">
        /// Computer where the repository is located.
        /// </param>
        /// <param name="repositoryName">
        /// New repository name.
        /// </param>
        /// <param name="loginUser">
        /// User.
        /// </param>
        /// <param name="loginPassword">
        /// Password.
        /// </param>
        /// <param name="clearData">
        /// If true, the Ar-tXml conversion warnings will be cleared for documents.
        /// </param>
        void Initialize(string computerName,
                        string repositoryName,
                        string loginUser,
                        string loginPassword,
                        [MarshalAs(UnmanagedType.U1)] bool clearData);
    }
}//ns
