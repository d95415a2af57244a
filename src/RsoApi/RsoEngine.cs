using System;
using System.Collections.Generic;
using System.Linq;
using RecoStar;
using RecoStar.Runtime;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using RecoStar.Parameter.Recognition;
using DrabeTix.Diagnostics.Tracing;
using CaptureEngines.TiffText;

namespace RsoApi
{
	public class RsoEngine : IRsoEngine
	{
		private static ITrace trace = TraceManager.GetTracer(typeof(RsoEngine));
		#region IRsoEngine Members

		/// <summary>
		/// A null or empty path falls back to this assembly's directory; a directory that does not
		/// exist is silently ignored.
		/// </summary>
		public static void SetRecoLibraryPath(string path)
		{
            if (string.IsNullOrEmpty(path))
            {
                path = (System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            }
			if (Directory.Exists(path))
			{
                InternalFunctions.SetLibraryPath(path, false); // false == set AddDLLdir and RTL-Path to RecoStar
			}
		}

		public PTagWorkItem Work(PImageWorkItem inputImage, RsoFieldDescription fieldDescription)
		{
            var messageHandler = RsoMessageHandler.Instance;
			PTagWorkItem outputTagWorkItem = null;
            // The country is checked before the pool is asked for a project, so a bad country
            // fails before any project is built.
            RsoHelper.CheckCountry(fieldDescription);
			RsoProjectInfo projectInfo = RsoProjectPool.Instance.GetOrCreateProject(fieldDescription);
			PProject project = projectInfo.Project;

			Stopwatch sw = new Stopwatch();
			sw.Start();
            // incorporate BD: if BD there, do not OCR, take TIFF text property BD instead!
            List<byte> bd = TryExtractBD(fieldDescription, inputImage);
            // Barcode data embedded in the TIFF replaces recognition completely, and the stored
            // result is deserialized as the output.
            if (bd != null && bd.Count > 0)
            {
                outputTagWorkItem = PTagWorkItem.LoadFromMemoryStream(new System.IO.MemoryStream(bd.ToArray()));
                trace.WriteFine("Skip recognition: Take the OCR result from BD in image.");
            }
            else // default: do OCR internally in RecoStar
            {
                if (!project.Work(inputImage))
                {
                    string error = messageHandler.LastErrorMessage;
                    // A failed project is dropped from the pool so the next call builds a fresh
                    // one instead of reusing it.
                    RsoProjectPool.Instance.Remove(fieldDescription);
                    throw new InvalidOperationException(error);
                }
                // The output is cloned before ClearIntermediateResult, which would otherwise
                // discard the result being returned.
                outputTagWorkItem = project.OutputWorkItem.CloneManagedOnly() as PTagWorkItem;
                project.ClearIntermediateResult();
            }
            sw.Stop();

			// The timing covers barcode-data extraction as well as recognition.
			projectInfo.LastWorkTime = sw.Elapsed;
			projectInfo.TotalWorkTime += sw.Elapsed;
			trace.WriteFine(String.Format("Work finished project: {0}", RsoProjectPool.TraceProjectInfo(projectInfo)));

			// Projects marked as not pooled are removed after every call, whether or not it
			// succeeded.
			if (!fieldDescription.UseProjectPool)
			{
				RsoProjectPool.Instance.Remove(fieldDescription);
			}
            if (outputTagWorkItem == null)
            {
                throw new InvalidOperationException(messageHandler.LastErrorMessage);
            }
			
			return outputTagWorkItem;
		}

		public PImageWorkItem WorkImaging(PImageWorkItem inputImage, RsoFieldDescription fieldDescription)
		{
            var messageHandler = RsoMessageHandler.Instance;
			PImageWorkItem outputImageWorkItem = null;
			RsoProjectInfo projectInfo = RsoProjectPool.Instance.GetOrCreateProject(fieldDescription);
			PProject project = projectInfo.Project;
			
			Stopwatch sw = new Stopwatch();
			sw.Start();
            if (!project.Work(inputImage))
            {
                string error = messageHandler.LastErrorMessage;
                RsoProjectPool.Instance.Remove(fieldDescription);
                throw new InvalidOperationException(error);
            }
            outputImageWorkItem = project.OutputWorkItem.CloneManagedOnly() as PImageWorkItem;
            project.ClearIntermediateResult();
            sw.Stop();

			projectInfo.LastWorkTime = sw.Elapsed;
			projectInfo.TotalWorkTime += sw.Elapsed;
			trace.WriteFine(String.Format("WorkImaging finished project: {0}", RsoProjectPool.TraceProjectInfo(projectInfo)));
			
			if (!fieldDescription.UseProjectPool)
			{
				RsoProjectPool.Instance.Remove(fieldDescription);
			}
			if (outputImageWorkItem == null)
			{
				throw new InvalidOperationException(messageHandler.LastErrorMessage);
			}
			return outputImageWorkItem;
		}

		public void LoadLicense ()
		{
			var messageHandler = RsoMessageHandler.Instance;
			
			if (!RSOLicense.IsLoaded)
			{
				if (!RSOLicense.LoadFromFile(Path.Combine(RsoHelper.GetAssemblyDir(), "str408.txt")))
				{
					throw new Exception("Initialising RsoEngine failed: License is invalid. " + messageHandler.LastErrorMessage);
				}
			}
		}

		public string GetCharacterSet (string country, TextFont font, TextSyntax syntax)
		{
			if (string.IsNullOrEmpty(country))
			{
				throw new ArgumentNullException("GetCharacterSet: No country defined!");
			}

            // For these country and syntax combinations an empty string is returned instead of a
            // character set.
            if (CharacterSetNotDeterminable(country, font, syntax))
            {
                return ("");
            }

			var description = new RsoTextFieldDescription();
			description.Country = country;
			description.Font = font;
			description.Syntax = syntax;
			description.LineSegmMode = LineSegmentationMode.FixedNumberOfLines;
			// Zero lines together with fixed-number segmentation; the project is only queried for
			// its character sets and is never run.
			description.NumberOfLines = 0;
			
			var messageHandler = RsoMessageHandler.Instance;
			Stopwatch sw = new Stopwatch();
			sw.Start();
			
			// the 'description' is a valid project/fieldDescription, but for determining the charSet we shall not consider any form fields, character sets etc.
			// rather, the base Operator of the selected country defines a FullPageField (specialized for handprint etc.).
			// hence, we just need to request the charSet from this instance:

            string charSet = "";
            // The previous suppression flag is saved so the finally block can restore it even when
            // lookup throws.
            bool bshowError = messageHandler.SuppressErrorTrace; // suppress showError during characterset evaluation in any case
            try
            {
                messageHandler.SuppressErrorTrace = true;
                RsoProjectInfo projectInfo = RsoProjectPool.Instance.GetOrCreateProject(description, false);
                PProject project = projectInfo.Project;

                PFieldOperator baseFieldOperator = ((FormOperator)project.Operator).Forms.FormRecoOperator(0).RecoOperators.PRecoOperator(0);
                CharacterSets charSetsObject;
                if (baseFieldOperator is FullPageField)
                {
                    charSetsObject = ((PRecoOperator)(baseFieldOperator as FullPageField)).CharacterSets;
                }
                else charSetsObject = ((PRecoOperator)(baseFieldOperator as IcrField)).CharacterSets;

                string maximumCharSet = charSetsObject.Maximum; // maximum might contain symbol fonts like Yen,Won, which are, however, not contained in default charset. So add them here for such cases.
                charSet = charSetsObject.Default;
                // Currency symbols that are in Maximum but missing from Default are appended, each
                // at most once.
                var specialSymbols = new List<string> { "₩", "₫", "₹", "₺" };
                foreach (var symb in specialSymbols)
                {
                    if (maximumCharSet.Contains(symb) && !charSet.Contains(symb))
                    {
                        charSet += symb;
                    }
                }
            }
            finally
            {
                messageHandler.SuppressErrorTrace = bshowError; // reset suppress showError to previous setting
            }
            if (country.Contains("THAILAND"))
            {
                // Latin letters are added only when the Thai set does not already contain "ABC".
                if (!charSet.Contains("ABC")) // currently no English chars in THAILAND charset
                {
                    charSet += "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
                }
            }

			sw.Stop();
			trace.WriteFine(String.Format("Get character set: time {0}", sw.Elapsed));
			
			return charSet;
		}

		public List<string> GetCountryList ()
		{
			var messageHandler = RsoMessageHandler.Instance;
			
			var stringCollection = FormOperator.GetCountryListCDR();
			var list = new List<string>();
			foreach (var country in stringCollection)
			{
				list.Add(country);
			}
			// Added by hand on top of the engine's list, then sorted together with it.
			list.Add("VIETNAM_ENGLISH");
			list.Sort();
			return list;
		}

        /// <summary>
        /// checks for BarcodeData (BD) within this image. If the tag is found, takes the data and OCR result, writes result and omits recognition.
        /// </summary>
        /// <param name="fieldDescription"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private static List<byte> TryExtractBD(RsoFieldDescription fieldDescription, PImageWorkItem image)
        {
            List<byte> bd = null;
            // skip recognition if data can be taken from TIFF tag only if settings fit:
            if (fieldDescription is RsoTextFieldDescription)
            {
                RsoTextFieldDescription description = fieldDescription as RsoTextFieldDescription;
                // Barcode data is used only when the output is neither restricted to a character
                // set nor split into line images.
                if (!description.RestrictToCharSet && // we could not extract the information from the encoded BD (CAAT data can contain up to 140 chars e.g. and maybe filenames require Western1 encoding etc.pp.)
                    !description.ProducesLineImages) // we shall not introduce linebreaks which we cannot redo on the BD resp. figure out if the lb intentional
                {
                    // The image is re-encoded as TIFF in memory so its tags can be read.
                    using (System.IO.MemoryStream imageMemory = image.SaveToMemoryStream("TIFF"))
                    {
                        using (TiffBD tiffBD = new TiffBD())
                        {
                            tiffBD.SetImageData(imageMemory);
                            if (tiffBD.HasBD)
                            {
                                bd = tiffBD.GetBDFromTiffTags();
                            }
                        }
                    }
                }
            }
            return bd;
        }

        public bool HasEText(PImageWorkItem image)
        {
            return image.HasEText();
        }

        public bool HasBD(PImageWorkItem image)
        {
            bool result = false;
            using(System.IO.MemoryStream imageMemory = image.SaveToMemoryStream("TIFF"))
            {
                using(TiffBD tiffBD = new TiffBD())
                {
                    tiffBD.SetImageData(imageMemory);
                    result = tiffBD.HasBD;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// for a few countries the character set is determined by System.Glob.. and cannot be restricted or
        /// evaluated with the utilities used so far. Initial testing (using E/TDD or similar tools) is required to determine the char sets!
        /// </summary>
        /// <param name="country"></param>
        /// <param name="font"></param>
        /// <param name="syntax"></param>
        /// <returns></returns>
        private static bool CharacterSetNotDeterminable(string country, TextFont font, TextSyntax syntax)
        {
            bool result = false;
            if (RsoHelper.ContainsEastAsianLanguage(country))
            {
                if (syntax == TextSyntax.Alphanumerical)
                {
                    result = true;
                }
                else if (RsoHelper.IsNumericalHandprint(font, syntax))
                {
                    // exception: Japan => allow evaluation of numerical hwr test charset (10 chars)
                    if(country != "JAPAN") {
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
