using System;

using BELRAVEL.Imaging.Interop;

namespace BELRAVEL.Imaging
{
    /// <summary>
    /// Defines an exception for the ImageFile class.
    /// </summary>
    /// <seealso cref="ImageFile"/>
    public class ImageFileException : ApplicationException
    {
        /// <summary>
        /// Constructor creating an exception for the ImageFile class.
        /// </summary>
        /// <param name="ErrorCode">Error code returned by the ImageFile driver.</param>
        /// <param name="ErrorText">Descriptive text corresponding to the Error Code</param>
        public ImageFileException(ImgFileError ErrorCode, string ErrorText)
            : base(Prefix + ErrorText)
        {
            // The message is Prefix followed directly by the text, with no separator added.
            this.ErrorCode = ErrorCode;
        }

        /// <summary>
        /// Gets the error code returned by the image file
        /// </summary>
        public ImgFileError ErrorCode { get; }

        /// <summary>
        /// Converts the given runtime error code in an exception to be thrown.
        /// </summary>
        /// <param name="FileHandle">The image file handle</param>
        public static void UnlinkFileHandleAndThrowException(IntPtr FileHandle)
        {
            // The error is read before ImgFileClose, since a closed handle can no longer be
            // queried. If the code is zero, the handle is still closed and the method returns
            // without throwing.
            int ErrorCode = Img.ImgFileGetLastError(FileHandle);
            Img.ImgFileClose(FileHandle);
            ThrowException(ErrorCode);
        }

        /// <summary>
        /// Throws an ImageFileException if the given file handle is on an error state.
        /// </summary>
        /// <param name="FileHandle">The image file handle</param>
        public static void CheckException(IntPtr FileHandle)
        {
            int ErrorCode;
            ErrorCode = Img.ImgFileGetLastError(FileHandle);
            // Only a non-zero code throws. Unlike UnlinkFileHandleAndThrowException, this leaves
            // the handle open either way.
            if (ErrorCode != 0)
                ThrowException(ErrorCode);
        }

        /// <summary>
        /// Converts the given runtime error code in an exception to be thrown.
        /// </summary>
        /// <param name="ErrorCode">The runtime error code</param>
        public static void ThrowException(int ErrorCode)
        {
            // Casting any int to the enum succeeds, so codes outside the enum reach the default
            // branch.
            ImgFileError Error = (ImgFileError)ErrorCode;
            switch (Error)
            {
                case ImgFileError.ImgFile_OK:
                    // Zero returns normally, so callers may pass a code without checking it first.
                    return;
                case ImgFileError.ImgFile_E_Alloc:
                    throw new ImageFileException(Error, GetString("Alloc"));
                case ImgFileError.ImgFile_E_Implement:
                    throw new ImageFileException(Error, GetString("Implement"));
                case ImgFileError.ImgFile_E_Register:
                    throw new ImageFileException(Error, GetString("Register"));
                case ImgFileError.ImgFile_E_Illegal:
                    throw new ImageFileException(Error, GetString("Illegal"));
                case ImgFileError.ImgFile_E_Open:
                    throw new ImageFileException(Error, GetString("Open"));
                case ImgFileError.ImgFile_E_Format:
                    throw new ImageFileException(Error, GetString("Format"));
                case ImgFileError.ImgFile_E_Read:
                    throw new ImageFileException(Error, GetString("Read"));
                case ImgFileError.ImgFile_E_Write:
                    throw new ImageFileException(Error, GetString("Write"));
                case ImgFileError.ImgFile_E_Mode:
                    throw new ImageFileException(Error, GetString("Mode"));
                case ImgFileError.ImgFile_E_Buffer:
                    throw new ImageFileException(Error, GetString("Buffer"));
                case ImgFileError.ImgFile_E_DoubleBuffer:
                    throw new ImageFileException(Error, GetString("DoubleBuffer"));
                case ImgFileError.ImgFile_E_KeySize:
                    throw new ImageFileException(Error, GetString("KeySize"));
                case ImgFileError.ImgFile_E_AlreadyOpen:
                    throw new ImageFileException(Error, GetString("AlreadyOpen"));
                case ImgFileError.ImgFile_E_TagType:
                    throw new ImageFileException(Error, GetString("TagType"));
                case ImgFileError.ImgFile_E_TagValue:
                    throw new ImageFileException(Error, GetString("TagValue"));
                case ImgFileError.ImgFile_E_NoHandle:
                    throw new ImageFileException(Error, GetString("NoHandle"));
                case ImgFileError.ImgFile_E_NoImageData:
                    throw new ImageFileException(Error, GetString("NoImageData"));
                case ImgFileError.ImgFile_E_ImgData:
                    throw new ImageFileException(Error, GetString("ImgData"));
                // Any code without its own case, including 19, is reported as ImgFile_E_Unknown.
                default:
                    throw new ImageFileException(ImgFileError.ImgFile_E_Unknown, GetString("Unknown"));
            }
        }

        /// <summary>
        /// Error codes used by the runtime driver for ImageFile handling.
        /// </summary>
        public enum ImgFileError
        {
            /// <summary>
            /// These numbers must match the codes the driver returns. The order of cases in
            /// ThrowException is independent of them; for example, 16 is ImgFile_E_ImgData although
            /// it is listed after NoImageData.
            /// </summary>
            ImgFile_OK = 0,
            ImgFile_E_Alloc = 1,
            ImgFile_E_Implement = 2,
            ImgFile_E_Register = 3,
            ImgFile_E_Illegal = 4,
            ImgFile_E_Open = 5,
            ImgFile_E_Format = 6,
            ImgFile_E_Read = 7,
            ImgFile_E_Write = 8,
            ImgFile_E_Mode = 9,
            ImgFile_E_Buffer = 10,
            ImgFile_E_DoubleBuffer = 11,
            ImgFile_E_KeySize = 12,
            ImgFile_E_AlreadyOpen = 13,
            ImgFile_E_TagType = 14,
            ImgFile_E_TagValue = 15,
            ImgFile_E_ImgData = 16,
            ImgFile_E_NoHandle = 17,
            ImgFile_E_NoImageData = 18,
            ImgFile_E_Unknown = 19
        }

        private static string GetString(string resource)
        {
            // Keys take the form "ImageFileException." plus the name, for example
            // "ImageFileException.Alloc".
            return ResourceString.Load(typeof(ImageFileException), "ImageFileException." + resource);
        }

        /// <summary>
        /// Static field initializers run when the type is first used, so a failing resource load
        /// here surfaces as a TypeInitializationException on that and every later use of the type.
        /// </summary>
        private static readonly String Prefix = GetString("Prefix");
    }
}
