/*
 * Runs a one-shot check of every logo in an image grid against the logo operator and lists each
 * outcome in the list view. The timer enabled in InitializeComponent ticks once the form runs, and
 * its handler disables itself and calls TestLogoDirectory. That method validates the logo
 * directory, then passes each cell's logo to TestLogo, which calls SearchLogo on the logo's own
 * image and adds one row. m_Cancel is shared between the Stop button and the loop, which calls
 * DoEvents so the click can be seen. ImageGrid must be set, and the globals created by InitDiim
 * must exist, before the first tick.
 */
using System;
using CGKIMAGINGLib;
using DrabeTix.IdsKernel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ErrObject = Microsoft.VisualBasic.ErrObject;
using Information = Microsoft.VisualBasic.Information;

namespace LogoEditor
{
    internal partial class FormLogoTester : System.Windows.Forms.Form
    {
        public FormLogoTester() : base()
        {
            this.Load += this.FormLogoTester_Load;
            InitializeComponent();
        }

        public ClassLogo m_SelectedLogo;
        /// <summary>
        /// Its Cells are iterated in TestLogoDirectory; each cell's AppData must be a ClassLogo, or
        /// the cast throws and the run ends in that method's catch.
        /// </summary>
        public RensaNor.ImageGrid m_ImageGrid;

        public ClassLogo SelectedLogo
        {
            set
            {
                m_SelectedLogo = value;
            }
        }

        public RensaNor.ImageGrid ImageGrid
        {
            set
            {
                m_ImageGrid = value;
            }
        }

        // Search for a logo in the image and classify it
        // on errors:  State = "internal error",
        //             LogoName = error message
        // no errors:  State = "ok",     LogoName = logo name, Angle = angle, Confidence = confidence
        //             State = "empty",  LogoName = ""
        //             State = "reject", LogoName = logo names
        //             State = "error",  no reaction
        private void SearchLogo(ref CgkImage Image, ref string State, ref string LogoName, ref int Confidence, ref float Angle)
        {
            ProjectData.ClearProjectError();
            try
            {
                // set zone to whole image and configuration
                // set zone to whole image
                LogoGlobal.g_InputWorkItem.ImgLibHandle = (IntPtr)Image.ImgLibHandle;
                // The zone is set to the whole image in tenths of a millimetre; an image with zero
                // resolution makes the conversion throw, and the search then ends as "internal
                // error".
                var argZone = (IBox)LogoGlobal.g_LogoOp.Params["Zone"];
                argZone.X = 0d;
                argZone.Y = 0d;
                argZone.Width = TenthMmWidth(ref LogoGlobal.g_InputWorkItem) * 1d;
                argZone.Height = TenthMmHeight(ref LogoGlobal.g_InputWorkItem) * 1d;
                // The operator's current MinConfidence and RotTolerance are copied into the
                // globals on every search, replacing the defaults InitDiim set.
                var argReadValue = (IInt)LogoGlobal.g_LogoOp.Params["MinConfidence"];
                LogoGlobal.g_MinConfidence = argReadValue.Value;
                argReadValue = (IInt)LogoGlobal.g_LogoOp.Params["RotTolerance"];
                LogoGlobal.g_RotTolerance = argReadValue.Value;

                // start logo operator, scanner state and decision
                {
                    // work fills a result node: State and Value become the search state and logo
                    // name, and the parameters "#2127" and "#7011" are read as Confidence and
                    // Angle.
                    var withBlock = LogoGlobal.g_LogoOp.work(LogoGlobal.g_InputWorkItem, LogoGlobal.g_WorkResult);
                    var argReadResult = (IString)withBlock.Params["State"];
                    State = argReadResult.Value;
                    var argReadResult1 = (IString)withBlock.Params["Value"];
                    LogoName = argReadResult1.Value;

                    // read Confidence, Angle
                    var argReadResult2 = (IInt)withBlock.Params["#2127"];
                    Confidence = argReadResult2.Value;
                    var argReadResult3 = (IFloat)withBlock.Params["#7011"];
                    Angle = Conversions.ToSingle(argReadResult3.Value);

                    // delete work item with result
                    withBlock.Destroy();
                }
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                // SetProjectError makes Err().Description the exception's message, so LogoName
                // carries it into TestLogo's "internal: failed (...)" status; Confidence and Angle
                // keep whatever was last written to them.
                State = "internal error";
                LogoName = Conversions.ToString(Information.Err().Description);
                ProjectData.ClearProjectError();
            }
        }

        // Search for a single logo
        // Result :  False           the logo matches not really: State <> "ok"
        //                           or logo name is different
        //           True            in all other cases, even if logo was not found
        private bool TestLogo(ref ClassLogo Logo, ref int Index)
        {
            // The result starts false and only the "found" branch sets it true, so every other
            // state, including "not found", returns false.
            bool TestLogoRet = default;
            var SearchState = "";
            var SearchName = "";
            int Confidence = default;
            float Angle = default;
            string Status;
            System.Windows.Forms.ListViewItem LogoItem;
            {
                CgkImage argImage = Logo.Image;
                SearchLogo(ref argImage, ref SearchState, ref SearchName, ref Confidence, ref Angle);
            }

            // Case 1 - ok, found
            // Case 2 - ok, ambiguous
            if (Operators.CompareString(SearchState, "ok", false) == 0)
            {
                // CompareString with false compares case-sensitively, so "Logo" and "logo" count
                // as different names.
                if (Operators.CompareString(SearchName, Logo.LogoName, false) != 0)
                {
                    // single logo detected, but different to name
                    Status = "ambiguous: mixup with " + SearchName + " possible";
                }
                else
                {
                    Status = "found";
                    TestLogoRet = true;
                }
            }
            // Case 3 - no logo detected
            // Case 4 - different logos with same confidence
            else if (Operators.CompareString(SearchState, "empty", false) == 0)
            {
                if (Operators.CompareString(SearchName, "", false) == 0)
                    Status = "not found";
                else
                    Status = SearchName + " logos are too similar";
            }
            // Case 5 - different logos:  Ambiguous
            else if (Operators.CompareString(SearchState, "reject", false) == 0)
            {
                Status = "ambiguous";
            }
            else if (Operators.CompareString(SearchState, "error", false) == 0)
            {
                Status = "?";
            }
            // Case 6 - internal error: OCR decision algorithm has failed
            else if (Operators.CompareString(SearchState, "internal error", false) == 0)
            {
                Status = "internal: failed (" + SearchName + ")";
            }
            // Case 7 - unexpected response from logo operator
            else
            {
                Status = "internal: unexpected result";
            }
            // & binds tighter than |, so this reads (0 < Confidence < 100) or Angle not 0. With
            // Confidence 80 and Angle 0 the status is replaced, while Confidence 100 or 0 with
            // Angle 0 keeps it. The return value is not changed.
            if (Confidence < 100 & Confidence > 0 | Angle != 0f)
                Status = "angle unprecise, lower confidence possible";

            // and output them in grid
            LogoItem = ListView1.Items.Add(Conversions.ToString(Index));
            LogoItem.SubItems.Add(Logo.LogoName);
            LogoItem.SubItems.Add(SearchState);
            LogoItem.SubItems.Add(Status);
            return TestLogoRet;
        }

        /// <summary>
        /// Set by CmdStop_Click, reset on Load and polled by TestLogoDirectory after each DoEvents;
        /// Timer1_Tick reads it afterwards to pick the final label.
        /// </summary>
        private bool m_Cancel;

        private void TestLogoDirectory()
        {
            int Number;
            RensaNor.ImageCell ImageCell;
            ClassLogo Logo;
            ProjectData.ClearProjectError();
            try
            {
                // Starts false and is set true on a failed requirement check, a stop before the
                // loop, any logo TestLogo rejects, or an exception; a stop during the loop only
                // breaks.
                LogoGlobal.g_DirtyFlagLogoDataBase = false;
                LabelState.Text = "State: initializing - cannot be interrupted";
                // Both buttons stay disabled during the requirement check. Stop is enabled only
                // after the check passes, and Close only by Timer1_Tick.
                CmdStop.Enabled = false;
                CmdClose.Enabled = false;
                System.Windows.Forms.Application.DoEvents();
                {
                    var StringVector = (IStringVector)LogoGlobal.g_KernelApp.FactoryDatabase.Create("StringVector");
                    var LogoDir = (IDir)LogoGlobal.g_LogoOp.Params["Directory"];
                    LogoDir.Value = LogoGlobal.g_LogoDirectory;
                    // checkRequirement reports problems into StringVector; on failure only its
                    // first entry is shown.
                    var RequirementCheck = LogoGlobal.g_LogoOp.checkRequirement(StringVector, true);
                    if (!RequirementCheck)
                    {
                        var LogoRet = StringVector.at(0);
                        LogoGlobal.TellInfo(ref LogoRet);
                        LogoGlobal.g_DirtyFlagLogoDataBase = true;
                        return;
                    }
                    CmdStop.Enabled = true;
                    // This is the first point where a Stop click can be processed, so the check
                    // below can abort before any logo is tested.
                    System.Windows.Forms.Application.DoEvents();

                    // Cancel pressed ?
                    if (m_Cancel)
                    {
                        LogoGlobal.g_DirtyFlagLogoDataBase = true;
                        return;
                    }
                }

                // loop for all logos
                Number = 0;
                LabelState.Text = "State: checking - press Stop to interrupt";
                foreach (RensaNor.ImageCell ImageCellLoopVariable in m_ImageGrid.Cells)
                {
                    ImageCell = ImageCellLoopVariable;
                    Logo = (ClassLogo)ImageCell.AppData;
                    Number = checked(Number + 1);
                    if (!TestLogo(ref Logo, ref Number))
                        LogoGlobal.g_DirtyFlagLogoDataBase = true;
                    // Lets a Stop click set m_Cancel; the loop exits only after the current logo's
                    // row has been added.
                    System.Windows.Forms.Application.DoEvents();

                    // Cancel pressed ?
                    if (m_Cancel)
                        break;
                }
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                LogoGlobal.g_DirtyFlagLogoDataBase = true;
                // Any exception from setup or the loop lands here. TellError runs before
                // ClearProjectError so it can still append Err().Description.
                var LogoRet = "Cannot initialize logo operator";
                LogoGlobal.TellError(ref LogoRet);
                ProjectData.ClearProjectError();
            }
        }

        // Returns the width of the image in tenth of millimetres
        private int TenthMmWidth(ref DrabeTix.IdsKernel.IImageWorkItem Image)
        {
            // 254 is tenths of a millimetre per inch, so resolution is per inch: 2480 pixels at
            // 300 gives 2480 × 254 / 300 = 2099.73, rounded to 2100. A zero resolution gives
            // infinity, and the checked cast throws OverflowException.
            return checked((int)Math.Round(Image.Width * 254d / Image.XResolution));
        }

        // Returns the height of the image in tenth of millimetres
        private int TenthMmHeight(ref DrabeTix.IdsKernel.IImageWorkItem Image)
        {
            return checked((int)Math.Round(Image.Height * 254d / Image.YResolution));
        }

        // Klick on close button
        private void CmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            this.Close();
        }

        // Klick on stop button
        private void CmdStop_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            m_Cancel = true;
        }

        // Load the form
        private void FormLogoTester_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
            m_Cancel = false;
        }

        // Check the directory, then stopp the timer
        private void Timer1_Tick(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Disabled first so the check runs once; otherwise the DoEvents calls inside
            // TestLogoDirectory could deliver more ticks and start it again re-entrantly.
            Timer1.Enabled = false;
            TestLogoDirectory();
            if (m_Cancel)
                LabelState.Text = "State: idle - checking interrupted";
            else
                LabelState.Text = "State: idle";
            // Reached on every path out of TestLogoDirectory, including its early returns and its
            // catch.
            CmdClose.Enabled = true;
        }
    }
}
