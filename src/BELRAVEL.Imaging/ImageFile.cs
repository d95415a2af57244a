/*
 * Holds a multi-page TIFF or JPEG file, told apart by its first bytes, in unmanaged memory and
 * works on it through the native Img file API. Every load path ends in Load(byte[]), which copies
 * the bytes to an HGlobal block, describes it in a second pointer-and-length block and hands that
 * to a read-mode handle; Save copies that same block back out. AddImages writes each Image through
 * a write-mode handle, takes the resulting buffer and reloads it through Load(byte[]). AssertValid
 * checks the handle and the library's last error after native calls and closes the file before
 * throwing. Close frees both blocks and the handle, and Dispose and the finalizer both call it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Drawing;
using BELRAVEL.Imaging.Interop;

namespace BELRAVEL.Imaging
{
	public class ImageFile : IDisposable
	{
        /// <summary>
        /// The default type: GetContentType returns it for every header it does not recognise as
        /// JPEG.
        /// </summary>
        private static readonly string ImageTiff = "image/tiff";

        public ImageFile()
        {
            new Img();
        }

        public ImageFile(Image[] images)
        {
            AddImages(images);
        }

        public ImageFile(Image[] images, bool fax4)
        {
            AddImages(images, fax4);
        }

        public ImageFile(string Path)
        {
            Load(Path);
        }

        public ImageFile(Stream Stream)
        {
            Load(Stream);
        }

        public ImageFile(byte[] buffer)
        {
            Load(buffer);
        }

		public void Load(string Path)
		{
            Close();

            FileStream file = File.OpenRead(Path);
            Load(file);
            file.Close();

            // Set only after loading, because the Close inside Load(byte[]) clears FileName.
            FileName = Path;
		}

        public void Load(Stream Stream)
        {
            // Length and Position are needed, and the whole stream is read from position 0
            // whatever its current position.
            if (!Stream.CanSeek)
                throw new ArgumentException();

            byte[] buffer = new byte[Stream.Length];
            Stream.Position = 0;
            Stream.Read(buffer, 0, Convert.ToInt32(Stream.Length));
            Load(buffer);
        }

        /// <summary>
        /// the file name
        /// </summary>
        public string FileName { get; private set; }

        public void Load(byte[] buffer)
        {
            Close();

            // Opened in "rm" mode with the content type taken from the header, so a JPEG buffer
            // opens as JPEG and anything else as TIFF.
            Handle = Img.ImgFileOpen("", "rm", GetContentType(buffer));
            AssertValid();

            // Memory holds this instance's copy of the bytes; FileBuffer is a pointer at offset 0
            // followed by the Int32 length, 12 bytes on a 64-bit process.
            Memory = Marshal.AllocHGlobal(buffer.Length);
            Marshal.Copy(buffer, 0, Memory, buffer.Length);
            FileBuffer = Marshal.AllocHGlobal(IntPtr.Size + sizeof(Int32));

            Marshal.WriteIntPtr(FileBuffer, Memory);
            // Save reads the length back from offset IntPtr.Size, so these offsets must stay in step.
            Marshal.WriteInt32(FileBuffer, IntPtr.Size, buffer.Length);

            Img.ImgFileSetBuffer(Handle, FileBuffer);
            AssertValid();

            // A buffer the library reads as holding no images is rejected: the file is closed and
            // a read failure is thrown.
            if (Count <= 0)
            {
                Close();
                ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_ERROR_READ_FAIL);
            }
        }

		public void Save(string Path)
		{
            AssertValid();

            using(FileStream file = File.Create(Path))
            {
                MemoryStream stream = new MemoryStream();
			    // The whole file is built in memory, but the target file already exists by this
			    // point, so a failed Save can leave it empty.
			    Save((Stream) stream);
                byte[] buffer = stream.ToArray();

                file.Write(buffer, 0, buffer.Length);
            }
		}

        public void Save(Stream Stream)
        {
            if (!Stream.CanWrite)
                throw new ArgumentException();

            AssertValid();

            if (Memory == IntPtr.Zero || FileBuffer == IntPtr.Zero)
                ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_ERROR_ARGEN);

            // The length comes from the FileBuffer block and the bytes from Memory, both set by
            // Load(byte[]).
            byte[] buffer = new byte[Marshal.ReadInt32(FileBuffer, IntPtr.Size)];
            Marshal.Copy(Memory, buffer, 0, buffer.Length);

            Stream.Write(buffer, 0, buffer.Length);
        }

        #region Image management
        public int Count
        {
            get
            {
                // Each read asks the native library again and checks its error state.
                int count = Img.ImgFileGetImageCount(Handle);
                AssertValid();
                return count;
            }
        }

        public Image GetImage(int Index)
        {
            AssertValid();
			// Valid indices are 0 to Count - 1, so every index throws on a file with no images.
			if (Index < 0 || Index > Count - 1)
				throw new IndexOutOfRangeException();

            Img.ImgFileSeek(Handle, Index);
            AssertValid();

            // The library seeks first, then reads into a new Image tied to this file. A
            // non-success return throws only if the library also reports an error, which closes
            // this file too.
            Image image = new Image(this);
            if (Img.ImgFileRead(Handle, image.Handle) != (int)ImageboxRetType.IMGBOX_FILE_RETURN_SUCCESS)
                AssertValid();

            // Null when the file came from a stream or a byte array.
            image.Path = FileName;

            return image;
        }
        #endregion

        /// <summary>
        /// Closes before throwing, so after any reported error this object has no handle and later
        /// calls throw the invalid-handle error.
        /// </summary>
        public void AssertValid()
        {
            if (Handle == IntPtr.Zero)
                ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_FILE_HANDLE_INVALID);

            int error = Img.ImgFileGetLastError(Handle);

            if (error != (int)Errors.IMG_ERROR_SUCCESS)
            {
                Close();
                ImageFileException.ThrowException(error);
            }
        }

        public void AddImages(Image[] images)
        {
            AddImages(images, false);
        }

        public void AddImages(Image[] images, bool fax4)
        {
            if (images == null)
                throw new ArgumentNullException("image");

            // Only a new or closed ImageFile can be filled this way; an open handle throws.
            if (Handle != IntPtr.Zero)
                throw new InvalidOperationException();

            if (images.Length == 0) return;

            Image image = images[0];
            if (image == null)
                ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_ERROR_ARGEN);

            image.AssertValid();

            MemoryStream stream = new MemoryStream();
            image.Save(stream);
            // The content type of the whole output comes from the first image's saved bytes.
            string contentType = GetContentType(stream.ToArray());

            IntPtr newFileHandle = Img.ImgFileOpen(string.Empty, "wm", contentType);
            if (newFileHandle == IntPtr.Zero) 
                throw new OutOfMemoryException();

            int error = Img.ImgFileGetLastError(newFileHandle);
            if (error != (int)Errors.IMG_ERROR_SUCCESS)
            {
                Img.ImgFileUnlink(newFileHandle);
                ImageFileException.ThrowException(error);
            }

            foreach (Image imageItem in images)
            {
                // Every other image must save to bytes that GetContentType reports as TIFF; since
                // TIFF is the fallback, only a JPEG header fails this check.
                if (!ReferenceEquals(imageItem, image))
                {
                    if (imageItem == null)
                        ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_ERROR_ARGEN);

                    imageItem.AssertValid();

                    stream = new MemoryStream();
                    imageItem.Save(stream);
                    if (GetContentType(stream.ToArray()) != ImageTiff)
                        ImageFileException.ThrowException((int)BELRAVEL.Imaging.Interop.Errors.IMG_ERROR_INVALID_FILE);
                }

                // Fax-4 compression is set again for each page before it is written.
                if (fax4)
                {
                    Img.TiffSetShort(newFileHandle, (int)TiffTags.TIFFTAG_COMPRESSION, (short)Compression.COMPRESSION_CCITTFAX4);
                }

                if (Img.ImgFileWrite(newFileHandle, imageItem.Handle) == 0)
                {
                    ImageFileException.UnlinkFileHandleAndThrowException(newFileHandle);
                }
            } 

            // The encoded buffer is copied to managed bytes before the write handle closes, then
            // reloaded so this object ends up holding a read-mode handle on the new file.
            ImgFileBuffer newBuffer = new ImgFileBuffer();
            if (Img.ImgFileGetBuffer(newFileHandle, ref newBuffer) == 0)
            {
                ImageFileException.UnlinkFileHandleAndThrowException(newFileHandle);
            }

            byte[] buffer = new byte[newBuffer.Length];
            Marshal.Copy(newBuffer.Buffer, buffer, 0, Convert.ToInt32(newBuffer.Length));
            Img.ImgFileClose(newFileHandle);

            Load(buffer);
        }

        /// <summary>
        /// The compression tag is copied only when the source reports a nonzero value.
        /// </summary>
        static private void SetCompression(IntPtr sourceFileHandle, IntPtr destinationFileHandle)
        {
            short value = 0;
            Img.TiffGetShort(sourceFileHandle, (int)TiffTags.TIFFTAG_COMPRESSION, ref value);

            if (value != 0)
                Img.TiffSetShort(destinationFileHandle, (int)TiffTags.TIFFTAG_COMPRESSION, value);
        }

        internal void SetCompression(IntPtr fileHandle)
        {
            SetCompression(this.Handle, fileHandle);
        }

        /// <summary>
        /// Fewer than 4 bytes give an empty type. The two TIFF byte-order headers and a JPEG start
        /// followed by an E0 or E1 marker are recognised; everything else counts as TIFF.
        /// </summary>
        static private string GetContentType(byte[] bytes)
        {
            if (bytes.Length < 4)
                return string.Empty;

            byte first = bytes[0];
            byte second = bytes[1];
            byte third = bytes[2];
            byte fourth = bytes[3];

            if ((first == 0x49 && second == 0x49 && third == 0x2A && fourth == 0x00) ||
                (first == 0x4D && second == 0x4D && third == 0x00 && fourth == 0x2A))
            {
                return ImageTiff;
            }

            if (first == 0xFF && second == 0xD8 && third == 0xFF && (fourth == 0xE0 || fourth == 0xE1))
            {
                return "image/jpeg";
            }

            return ImageTiff;
        }

        #region handle

        /// <summary>
        /// the handle of the file
        /// </summary>
        public IntPtr Handle { get; private set; } = IntPtr.Zero;

        #endregion handle

        #region freeing, destructor, Dispose
        /// <summary>
        /// Both blocks belong to this instance and are freed only in Close.
        /// </summary>
        private IntPtr Memory = IntPtr.Zero;
		private IntPtr FileBuffer = IntPtr.Zero;

		~ImageFile()
		{
			Close();
		}

		public void Dispose()
		{
			Close();
		}

        public void Close()
        {
            FileName = null;

            if (FileBuffer != IntPtr.Zero)
                Marshal.FreeHGlobal(FileBuffer);

            if (Memory != IntPtr.Zero)
                Marshal.FreeHGlobal(Memory);

            // Zeroing after freeing means a second Close frees nothing again.
            Memory = IntPtr.Zero;
            FileBuffer = IntPtr.Zero;

            if (Handle != IntPtr.Zero)
            {
                Img.ImgFileClose(Handle);
                Handle = IntPtr.Zero;
            }
        }

		#endregion
	}
}
