/*
 * Represents one logo stored as a TIFF file in the logo directory, paired with a grid cell that
 * shows its image and name. Load reads the file, derives the logo name and adds the cell. Edits go
 * through the Image setter, which marks the logo dirty and pushes the new image into the cell.
 * Saving expects Backup to run first: Backup renames the file to a .tmp name, and Save renames
 * that .tmp to a new numbered name, writing the image over it only when dirty. Most failures are
 * caught and reported through LogoGlobal.TellError.
 */
using Microsoft.VisualBasic;
using System;
using System.Text.RegularExpressions;

namespace LogoEditor
{
    class ClassLogo
    {
        private bool m_IsDirty;
        private string m_FileName;
        private string m_LogoName;
        private CGKIMAGINGLib.CgkImage m_Image;
        private RensaNor.IImageCell m_Cell;


        /// <summary>
        /// Replaces the caller's image with a fresh object before loading, even if the load then
        /// fails. It returns true only when Load reports a nonzero result; any exception is
        /// swallowed and yields false, so Load simply skips creating a cell.
        /// </summary>
        private bool LoadImage(ref CGKIMAGINGLib.CgkImage Image)
        {
            bool functionReturnValue = default;
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            try
            {
                Image = new CGKIMAGINGLib.CgkImageClass();
                if (Image.Load(LogoGlobal.g_LogoDirectory + @"\" + m_FileName, "TIFF") != 0)
                    functionReturnValue = true;
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
            return functionReturnValue;
        }


        private void SaveImage(ref string PathName, ref CGKIMAGINGLib.CgkImage Image)
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            try
            {
                // Sets TIFF tag 259 on the image before writing, so every file this class writes
                // carries the same value for that tag.
                Image.set_TiffType(259, 3);
                Image.set_TiffNumber(259, 0, 4);
                Image.Save(PathName, "TIFF");
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                string msg = "Cannot save image: " + PathName;
                LogoGlobal.TellError(ref msg);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }


        /// <summary>
        /// Null until Load has added a cell, and null again after Delete.
        /// </summary>
        public RensaNor.ImageCell Cell
        {
            get
            {
                return (RensaNor.ImageCell)m_Cell;
            }
        }

        public string LogoName
        {
            get
            {
                return m_LogoName;
            }
            set
            {
                // The cell caption is updated alongside the name so the grid shows the new name;
                // Save later builds the file name from it.
                m_LogoName = value;
                if (m_Cell is object)
                    m_Cell.DrawingText.Text = m_LogoName;
            }
        }

        public CGKIMAGINGLib.CgkImage Image
        {
            get
            {
                return m_Image;
            }
            set
            {
                // Any assignment marks the logo dirty, even reassigning the same image, and the
                // cell gets the new image so the grid redraws it.
                m_IsDirty = true;
                m_Image = value;
                if (m_Cell is object)
                    m_Cell.Image = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        public bool Selected
        {
            set
            {
                if (m_Cell is null)
                    return;
                // The image part takes -1 for true and 0 for false; the text part is always left
                // unselected.
                m_Cell.DrawingImage.Selected = (value ? -1 : 0);
                m_Cell.DrawingText.Selected = 0;
            }
        }

        /// <summary>
        /// Expects m_Image to be set already. It writes that image under the first free
        /// "New_Logo.NNNN.tif" name, then loads it back through Load, which creates the grid cell
        /// and clears the dirty flag.
        /// </summary>
        public void Create(ref RensaNor.ImageGrid Grid)
        {
            m_LogoName = "New_Logo";
            string NewFileName = BuildNewFileName();
            string PathName = LogoGlobal.g_LogoDirectory + @"\" + NewFileName;
            SaveImage(ref PathName, ref m_Image);
            Load(ref NewFileName, ref Grid);
        }

        public void Delete()
        {
            string PathName = default;
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            try
            {
                RensaNor.ImageGrid Grid = m_Cell.ImageGrid;
                RensaNor.ImageCell Cell = (RensaNor.ImageCell)m_Cell;
                // m_Cell is cleared before the cell leaves the grid, so the LogoName and Selected
                // setters no longer reach the removed cell. If there was no cell, the exception
                // jumps to the error message before any file is touched.
                m_Cell = null;
                Cell.RemoveFromGrid();
                Grid.AlignToGrid();
                PathName = LogoGlobal.g_LogoDirectory + @"\" + m_FileName;
                Information.Err().Clear();
                FileSystem.Kill(PathName);
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                string msg = "Cannot remove file " + PathName;
                LogoGlobal.TellError(ref msg);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        public void Load(ref string FileName, ref RensaNor.ImageGrid Grid)
        {
            m_IsDirty = false;
            m_FileName = FileName;

            // Numbered names lose the ".NNNN.tif" suffix, others lose ".tif". For example,
            // "Star.0003.tif" has length 13, so the first 4 characters give "Star"; "Star.tif"
            // gives "Star" as well.
            if (Regex.IsMatch(FileName, @"\.[0-9]{4}\.tif"))
                m_LogoName = Strings.Left(FileName, Strings.Len(FileName) - 9);
            else
                m_LogoName = Strings.Left(FileName, Strings.Len(FileName) - 4);
            if (!LoadImage(ref m_Image))
                return;
            // Only reached when the image loaded. The cell and both of its drawing parts carry
            // this object as AppData; the image part cannot be removed, and the text cannot be
            // selected or removed.
            m_Cell = Grid.AddCell(Image, m_LogoName);
            m_Cell.AppData = this;

            var DrawingImage = Cell.DrawingImage;
            DrawingImage.AppData = this;
            DrawingImage.Removable = 0;
            var DrawingText = Cell.DrawingText;
            DrawingText.AppData = this;
            DrawingText.Selectable = 0;
            DrawingText.Removable = 0;
        }
        public void Backup()
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            string Bak = default;
            try
            {
                Bak = m_FileName + ".tmp";
                Information.Err().Clear();
                System.IO.File.Delete(LogoGlobal.g_LogoDirectory + @"\" + Bak);
                FileSystem.Rename(LogoGlobal.g_LogoDirectory + @"\" + m_FileName, LogoGlobal.g_LogoDirectory + @"\" + Bak);
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                string msg = "Backup failed: " + m_FileName + " as " + Bak;
                LogoGlobal.TellError(ref msg);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// GetAttr throws when the path cannot be read, so any exception counts as "does not
        /// exist".
        /// </summary>
        private bool FileExists(ref string PathName)
        {
            bool functionReturnValue = default;
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            try
            {
                FileSystem.GetAttr(PathName);
                functionReturnValue = true;
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                functionReturnValue = false;
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }

            return functionReturnValue;
        }


        /// <summary>
        /// Tries the suffixes 0000, 0001 and so on in turn, and returns the first name with no
        /// existing file. For example, if "Star.0000.tif" and "Star.0001.tif" exist, it returns
        /// "Star.0002.tif".
        /// </summary>
        private string BuildNewFileName()
        {
            string functionReturnValue;
            int TryNumber = default;
            while (true)
            {
                string newName = m_LogoName + "." + TryNumber.ToString("0000") + ".tif";
                string temp_PathName = LogoGlobal.g_LogoDirectory + @"\" + newName;
                if (!FileExists(ref temp_PathName))
                {
                    functionReturnValue = newName;
                    break;
                }

                TryNumber = checked(TryNumber + 1);
            }

            return functionReturnValue;
        }

        public void Save()
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            string Bak = default;
            string NewFile = default;
            string PathName = default;
            try
            {
                Bak = m_FileName + ".tmp";
                NewFile = BuildNewFileName();
                PathName = LogoGlobal.g_LogoDirectory + @"\" + NewFile;
                Information.Err().Clear();
                // Renaming first puts a file under the new name even when the image is unchanged;
                // a dirty image is then written over it.
                FileSystem.Rename(LogoGlobal.g_LogoDirectory + @"\" + Bak, PathName);
                m_FileName = NewFile;
                if (m_IsDirty)
                {
                    var tmpImage = Image;
                    // SaveImage takes the image by reference, so it passes through a local and is
                    // assigned back through the setter.
                    SaveImage(ref PathName, ref tmpImage);
                    Image = tmpImage;
                }
            }
            catch (Exception exc)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exc);
                string msg = "Cannot rename backup file: " + Bak + " as " + PathName;
                LogoGlobal.TellError(ref msg);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Applies the geometry to the result of Copy rather than to the current image, then
        /// installs it through the setter, which marks the logo dirty.
        /// </summary>
        public void Cut(ref CGKIMAGINGLib.CgkGeometry Area)
        {
            var tmpImage = (CGKIMAGINGLib.CgkImage)Image.Copy();
            tmpImage.ApplyGeometry(Area);
            Image = tmpImage;
        }

        /// <summary>
        /// Points the shared global input work item at the current image's handle, runs the
        /// operator into the shared result, and puts the result's handle into a copy of the image.
        /// Each call overwrites that global input, and nothing happens when there is no image.
        /// </summary>
        public void Work(ref DrabeTix.IdsKernel.IOperator Op)
        {
            if (m_Image is null)
                return;
            LogoGlobal.g_InputWorkItem.ImgLibHandle = (IntPtr)m_Image.ImgLibHandle;
            DrabeTix.IdsKernel.IImageWorkItem ResWI;
            ResWI = (DrabeTix.IdsKernel.IImageWorkItem)Op.work((DrabeTix.IdsKernel.IWorkItem)LogoGlobal.g_InputWorkItem, LogoGlobal.g_WorkResult);
            var tmpImage = (CGKIMAGINGLib.CgkImage)m_Image.Copy();
            tmpImage.ImgLibHandle = (int)ResWI.ImgLibHandle;
            Image = tmpImage;
            // The handle has already been taken from the result, so the result work item is
            // destroyed only after the new image holds it.
            ResWI.Destroy();
        }
    }
}
