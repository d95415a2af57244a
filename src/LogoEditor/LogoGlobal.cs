/*
 * Holds process-wide state for the logo editor: the DIIM kernel application, one image work item
 * and result node shared by every search, four operators and their settings, plus message-box and
 * file-attribute helpers. InitDiim builds these in a fixed order and labels each step so a failure
 * message names it, and TermDiim drops every reference. FormLogoTester reads the operators
 * directly, so InitDiim must have succeeded before any search runs. Every message box uses the
 * same title.
 */
using System;
using CGKIMAGINGLib;
using RensaNor;
using DrabeTix.IdsKernel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ErrObject = Microsoft.VisualBasic.ErrObject;
using FileSystem = Microsoft.VisualBasic.FileSystem;
using Interaction = Microsoft.VisualBasic.Interaction;
using Information = Microsoft.VisualBasic.Information;

namespace LogoEditor
{
    internal sealed class LogoGlobal
    {
        // These are settings of the logo operator
        public const string c_MsgBoxTitle = "Logo Editor";
        public const short c_Spacing = 10;
        public const short c_LogoNameMaxLength = 16;
        public const short c_MaxNumberOfLogos = 8;

        // Trace Only used for development
        public static bool g_TraceFlag = false;
        /// <summary>
        /// Cleared at the start of a FormLogoTester run and set true on a failed check, an early
        /// stop, a rejected logo or an exception.
        /// </summary>
        public static bool g_DirtyFlagLogoDataBase = false;


        // Ids Kernel of DIIM
        public static DrabeTix.IdsKernel.IApplication g_KernelApp = null;
        /// <summary>
        /// Reused for every search: SearchLogo points its ImgLibHandle at each logo image before
        /// calling the logo operator with g_WorkResult.
        /// </summary>
        public static DrabeTix.IdsKernel.IImageWorkItem g_InputWorkItem = null;
        public static DrabeTix.IdsKernel.INode g_WorkResult = null;

        // Despecle Operator of DIIM
        public static DrabeTix.IdsKernel.IOperator g_DespecleOp = null;
        public static int g_DespecleWidth;
        public static int g_DespecleHeight;

        // Morphology Operator of DIIM
        public static DrabeTix.IdsKernel.IOperator g_MorphologyOp = null;
        public static int g_CloseHorizontal;
        public static int g_CloseVertical;

        // Outer Rectangle Operator of DIIM
        public static DrabeTix.IdsKernel.IOperator g_OuterRectangleOp = null;

        // Logo Operator of DIIM
        public static DrabeTix.IdsKernel.IOperator g_LogoOp = null;
        public static string g_ImageDirectory;
        public static string g_LogoDirectory;
        public static bool g_LogoDirectoryBrowseFlag;
        /// <summary>
        /// InitDiim sets 50 and 10; SearchLogo overwrites both from the logo operator's parameters
        /// on each search.
        /// </summary>
        public static int g_MinConfidence;
        public static int g_RotTolerance;

        // "Display/SaveAs" image: picture of image and borders
        public static CGKIMAGINGLib.CgkImage g_SetupImage;

        // Disconnect from DIIM
        public static void TermDiim()
        {

            // Ids Kernel of DIIM and IdsPlex
            g_InputWorkItem = null;
            g_WorkResult = null;

            // Despecle Operator of DIIM
            g_DespecleOp = null;

            // Morphology Operator of DIIM
            g_MorphologyOp = null;

            // OuterRectangle Operator of DIIM
            g_OuterRectangleOp = null;

            // Logo Operator of DIIM
            g_LogoOp = null;
            // Clearing g_KernelApp lets a later InitDiim pass its early-return guard and build
            // everything again.
            g_KernelApp = null;
        }

        // Connect to DIIM
        public static void InitDiim()
        {
            var AppManager = new ApplicationManager();
            ProjectData.ClearProjectError();
            string ErrorFor = default;
            try
            {
                // g_KernelApp is assigned before the libraries and operators are created. A
                // failure later in this method therefore leaves it set, and a repeat call returns
                // here without retrying.
                if (g_KernelApp is not null)
                    return;
                string ProjectPath;
                ProjectPath = My.MyProject.Application.Info.DirectoryPath + @"\LogoEditor.vbproj";
                // When LogoEditor.vbproj sits beside the executable, the working directory moves
                // three levels up and into bin, e.g. A\B\C\D\E becomes A\B\bin. Either way it is
                // set before the libraries load.
                if (IsNormalFile(ref ProjectPath))
                    FileSystem.ChDir(My.MyProject.Application.Info.DirectoryPath + @"\..\..\..\bin");
                else
                    FileSystem.ChDir(My.MyProject.Application.Info.DirectoryPath);
                // ErrorFor names the step about to run so the catch can report it. An exception
                // from ChDir comes before the first assignment, so ErrorFor is still null and the
                // message has no step label.
                ErrorFor = "(Creating DIIM application failed!)";
                g_KernelApp = ApplicationManager.Application;
                ErrorFor = "(Loading DrabeTix.Extraction.Operator.ImagingAS.dll failed!)";
                g_KernelApp.ResourceDatabase.loadLibrary("DrabeTix.Extraction.Operator.ImagingAS");
                ErrorFor = "(Loading DrabeTix.Extraction.Operator.Logo.dll failed!)";
                g_KernelApp.ResourceDatabase.loadLibrary("DrabeTix.Extraction.Operator.Logo");
                ErrorFor = "(Creating WorkItem failed!)";
                g_InputWorkItem = (DrabeTix.IdsKernel.IImageWorkItem)g_KernelApp.FactoryDatabase.Create("ImageWorkItem");
                ErrorFor = "(Creating Node failed!)";
                g_WorkResult = (DrabeTix.IdsKernel.INode)g_KernelApp.FactoryDatabase.Create("Node");

                // create, init and parameterize Despecle Operator
                ErrorFor = "(Creating DespecleOperator failed!)";
                g_DespecleOp = (DrabeTix.IdsKernel.IOperator)g_KernelApp.FactoryDatabase.Create("DespecleOperator");
                ErrorFor = "(Initializing DespecleOperator failed!)";
                g_DespecleOp.init();

                // create, init and parameterize Morphology Operator
                ErrorFor = "(Creating MorphologyOperator failed!)";
                g_MorphologyOp = (DrabeTix.IdsKernel.IOperator)g_KernelApp.FactoryDatabase.Create("MorphologyOperator");
                ErrorFor = "(Initializing MorphologyOperator failed!)";
                g_MorphologyOp.init();

                // create, init and parameterize Outer Rectangle Operator
                ErrorFor = "(Creating OuterRectangleOperator failed!)";
                g_OuterRectangleOp = (DrabeTix.IdsKernel.IOperator)g_KernelApp.FactoryDatabase.Create("OuterRectangleOperator");
                ErrorFor = "(Initializing OuterRectangleOperator failed!)";
                g_OuterRectangleOp.init();

                // create, init and parameterize Logo Operator
                ErrorFor = "(Creating LogoOperator failed!)";
                g_LogoOp = (DrabeTix.IdsKernel.IOperator)g_KernelApp.FactoryDatabase.Create("LogoOperator");
                ErrorFor = "(Initializing LogoOperator failed!)";
                g_LogoOp.init();
                g_MinConfidence = 50;
                g_RotTolerance = 10;
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                string MyDescription;
                MyDescription = "Cannot initialize, please look at IdsInfo " + ErrorFor;
                // Called before ClearProjectError so Err().Description still holds the exception's
                // message.
                TellError(ref MyDescription);
                ProjectData.ClearProjectError();
            }
        }

        // Tell something to operator
        public static void Trace(ref string Info)
        {
            // Shows nothing unless g_TraceFlag is set.
            if (g_TraceFlag) Interaction.MsgBox(Info, MsgBoxStyle.OkOnly, c_MsgBoxTitle);
        }

        // Tell a normal information to operator
        public static void TellInfo(ref string Info)
        {
            Interaction.MsgBox(Info, MsgBoxStyle.OkOnly, c_MsgBoxTitle);
        }

        // Ask operator
        public static MsgBoxResult Ask(ref string Question)
        {
            // Returns Yes or No from a two-button box.
            return Interaction.MsgBox(Question, MsgBoxStyle.YesNo, c_MsgBoxTitle);
        }

        // Tell an error message with description to operator
        public static void TellError(ref string MyDescription)
        {
            // Appends Err().Description, so callers must call it while a project error is set;
            // after ClearProjectError the parentheses are empty.
            Interaction.MsgBox(MyDescription + " (" + Information.Err().Description + ")", MsgBoxStyle.OkOnly, c_MsgBoxTitle);
        }

        // Get if a filename is really a directory
        public static bool IsDirectory(ref string DirName)
        {
            try
            {
                // GetAttr throws for a missing path, which yields false here; an existing folder
                // yields true.
                return (FileSystem.GetAttr(DirName) & FileAttribute.Directory) != 0;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        // Get if a filename is a real normal file in a directory
        public static bool IsNormalFile(ref string FileName)
        {
            try
            {
                // True only for an existing path without the Directory attribute; a folder or a
                // missing path gives false.
                return (FileSystem.GetAttr(FileName) & FileAttribute.Directory) == 0;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        // Detect that GUI has entered logo directory by file browser.
        // Side effect: Assigns g_LogoDirectoryBrowseFlag.
        public static bool IsBrowseDirectory(ref string Directory)
        {
            // Resets the flag first, then sets it and returns true only when g_LogoDirectory ends
            // in a colon, e.g. "C:" gives true and "C:\logos" gives false.
            g_LogoDirectoryBrowseFlag = false;
            string Sstr = Strings.Right(g_LogoDirectory, 1);
            if (Operators.CompareString(Sstr, ":", false) == 0)
            {
                g_LogoDirectoryBrowseFlag = true;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
