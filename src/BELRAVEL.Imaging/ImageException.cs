using System;

namespace BELRAVEL.Imaging
{
    /// <summary>
    /// Defines an exception for the Image class.
    /// </summary>
    /// <seealso cref="Image"/>
    public class ImageException : ApplicationException
    {
        /// <summary>
        /// Constructor creating an exception for the Image class.
        /// </summary>
        /// <param name="ErrorCode">Error code returned by the Image driver.</param>
        /// <param name="ErrorText">Descriptive text corresponding to the Error Code</param>
        public ImageException(ImgDataError ErrorCode, string ErrorText)
            : base(Prefix + ErrorText)
        {
            this.ErrorCode = ErrorCode;
        }

        /// <summary>
        /// Gets the error code returned by the image data handle
        /// </summary>
        public ImgDataError ErrorCode { get; }

        /// <summary>
        /// Converts the given runtime error code in an exception to be thrown.
        /// </summary>
        /// <param name="ErrorCode">The runtime error code</param>
        public static void ThrowException(int ErrorCode)
        {
            // Any int casts without error; values outside 0 to 12 fall to default.
            ImgDataError Error = (ImgDataError)ErrorCode;
            switch (Error)
            {
                // Zero means no error and returns without throwing.
                case ImgDataError.ImgData_OK:
                    return;
                case ImgDataError.ImgData_E_Alloc:
                    throw new ImageException(Error, GetString("Alloc"));
                case ImgDataError.ImgData_E_Implement:
                    throw new ImageException(Error, GetString("Implement"));
                case ImgDataError.ImgData_E_Register:
                    throw new ImageException(Error, GetString("Register"));
                case ImgDataError.ImgData_E_Illegal:
                    throw new ImageException(Error, GetString("Illegal"));
                case ImgDataError.ImgData_E_Section:
                    throw new ImageException(Error, GetString("Section"));
                case ImgDataError.ImgData_E_NoPalette:
                    throw new ImageException(Error, GetString("NoPalette"));
                case ImgDataError.ImgData_E_Range:
                    throw new ImageException(Error, GetString("Range"));
                case ImgDataError.ImgData_E_Decompression:
                    throw new ImageException(Error, GetString("Decompression"));
                case ImgDataError.ImgData_E_Compression:
                    throw new ImageException(Error, GetString("Compression"));
                case ImgDataError.ImgData_E_NotInitialized:
                    throw new ImageException(Error, GetString("NotInitialized"));
                case ImgDataError.ImgData_E_NoHandle:
                    throw new ImageException(Error, GetString("NoHandle"));
                // Listed explicitly and also reached through default, so both paths give the same
                // exception.
                case ImgDataError.ImgData_E_Unknown:
                    throw new ImageException(Error, GetString("Unknown"));
                default:
                    throw new ImageException(ImgDataError.ImgData_E_Unknown, GetString("Unknown"));
            }
        }

        /// <summary>
        /// Error codes used by the runtime driver for image handling.
        /// </summary>
        public enum ImgDataError
        {
            ImgData_OK = 0,
            ImgData_E_Alloc = 1,
            ImgData_E_Implement = 2,
            ImgData_E_Register = 3,
            ImgData_E_Illegal = 4,
            ImgData_E_Section = 5,
            ImgData_E_NoPalette = 6,
            ImgData_E_Range = 7,
            ImgData_E_Decompression = 8,
            ImgData_E_Compression = 9,
            ImgData_E_NotInitialized = 10,
            /// <summary>
            /// AssertValid passes 11 for a zero handle, so this value must stay in step with it.
            /// </summary>
            ImgData_E_NoHandle = 11,
            ImgData_E_Unknown = 12
        }

        private static string GetString(string resource)
        {
            // Resources are located through the ImageFileException type, with keys of the form
            // "ImageException." plus the name.
            return ResourceString.Load(typeof(ImageFileException), "ImageException." + resource);
        }

        /// <summary>
        /// Loaded once when the type is first used; a failure here makes the type unusable, raising
        /// a TypeInitializationException.
        /// </summary>
        private static readonly String Prefix = GetString("Prefix");
    }
}
