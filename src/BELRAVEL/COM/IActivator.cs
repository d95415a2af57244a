using System.Runtime.InteropServices;

using BELRAVEL.Adapters;

namespace BELRAVEL.COM
{
    /// <summary>
    /// IActivator for license.
    /// </summary>
    [ComVisible(true), Guid("7CF8A334-833D-4CF3-ACBF-92DB88C8A923")]
    public interface IActivator
    {
        #region Methods

        /// <remarks>
        /// This function was intended f.i. for OEM activation.
        /// As this entrypoint uses byte[], VisualBasic is not supported.
        /// </remarks>
        [DispId(1)]
        void OEMActivation(ref byte[] key);

        /// <remarks>
        /// This function was intended f.i. for NetworkSTOLI
        /// or UserCoreSTOLI.
        /// </remarks>
        [ComVisible(false)]
        void OEMActivation(byte[] key);

        /// <remarks>
        /// Same functionality as OEMActivation(byte[]),
        /// but has non-ref parameter to be used eg.
        /// by Visual Basic.
        /// </remarks>
        [ComVisible(false)]
        void OEMActivationNonRef(byte[] key);

        #endregion Methods
    }
}
