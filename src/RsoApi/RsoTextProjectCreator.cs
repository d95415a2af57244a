/*
 * Builds and updates engine projects for text fields. CreateProject creates a project from an
 * inline library list, adds a form operator with one form named "Unknown" and inserts a single
 * read field. InsertReadField picks a full-page field when line images are produced or eText
 * leads, and an ICR field otherwise; the matching ApplyTextFieldDescription overload then copies
 * the description onto that field. SetRuntimeParameter later finds the field again by the same
 * form name and index 0 and rewrites only its zone.
 */
using System;
using RecoStar;
using RecoStar.Parameter;
using RecoStar.Parameter.Recognition;

namespace RsoApi
{
	/// <summary>
	///
	/// </summary>
	public class RsoTextProjectCreator : IRsoProjectCreator
	{
		#region IRsoProjectCreator Members

		/// <summary>
		/// </summary>
		/// <returns></returns>
		public PProject CreateProject(RsoFieldDescription fieldDescription)
		{
			RsoTextFieldDescription textFieldDescription = fieldDescription as RsoTextFieldDescription;
			// Any other description type is rejected with ArgumentOutOfRangeException before
			// anything is built.
			if (textFieldDescription == null)
				throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");

			RsoMessageHandler messageHandler = RsoMessageHandler.Instance;

			// this method loads a parameter and all referenced libraries
			// with file path already resolved
			PProject project = PProject.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>");

			FormOperator formOperator = project.InsertMember("FormOperator", "Operator") as FormOperator;

			// SetRuntimeParameter finds this form again by the name "Unknown", so the two names
			// must match.
			FormRecoOperator formReco = formOperator.Forms.InsertFormRecoOperator("Unknown");

			// A null or empty country leaves the operator's Country unassigned here.
			if (!String.IsNullOrEmpty(fieldDescription.Country))
				formOperator.Country = fieldDescription.Country;

			// Results are reported in work-item coordinates when the description asks for
			// original-image coordinates, and relative to the segmentation rectangle otherwise.
			if (fieldDescription.CoordinatesToOriginalImage)
				formOperator.ResultCoordinates = FormOperator.EResultCoordinates.WorkItem;
			else
				formOperator.ResultCoordinates = FormOperator.EResultCoordinates.SegmentationRectangle;

			RsoTextProjectCreator.InsertReadField(textFieldDescription, formReco);

			return project;
		}

		/// <summary>
		/// </summary>
		public void SetRuntimeParameter(RsoFieldDescription fieldDescription, RecoStar.PProject project)
		{
			// The read field is the first and only reco operator of form "Unknown", as inserted by
			// CreateProject.
			PFieldOperator textFieldOperator = (PFieldOperator)((FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").RecoOperators.PRecoOperator(0);
			PZone zone = textFieldOperator is FullPageField
							? (textFieldOperator as FullPageField).Zone
							: (textFieldOperator as IcrField).Zone;

			RsoHelper.SetRecoStarFieldZone(fieldDescription, zone);
		}

		#region Static Methods

		/// <summary>
		/// </summary>
		/// <param name="textFieldDescription"></param>
		/// <param name="formRecoOperator"></param>
		public static PFieldOperator InsertReadField(RsoTextFieldDescription textFieldDescription, FormRecoOperator formRecoOperator)
		{
			PFieldOperator textReadOperator;
			// A full-page field is built whenever line images are produced or eText leads;
			// everything else uses an ICR field. For example, LineImagesMode On with ETextLeads
			// false still gives a FullPageField.
			if (textFieldDescription.ProducesLineImages || RsoHelper.ETextLeads(textFieldDescription))
			{
				textReadOperator = formRecoOperator.RecoOperators.InsertFullPageField("FullPageField");
				RsoTextProjectCreator.ApplyTextFieldDescription(textFieldDescription, textReadOperator as FullPageField);
			}
			else
			{
				textReadOperator = formRecoOperator.RecoOperators.InsertIcrField("IcrField");
				RsoTextProjectCreator.ApplyTextFieldDescription(textFieldDescription, textReadOperator as IcrField);
			}

			return textReadOperator;
		}

		/// <summary>
		/// </summary>
		/// <param name="textFieldDescription"></param>
		/// <param name="icrField"></param>
		public static void ApplyTextFieldDescription(RsoTextFieldDescription textFieldDescription, IcrField icrField)
		{
			RsoHelper.SetRecoStarFieldZone(textFieldDescription, icrField.Zone);

			// The character set is applied only when non-empty; RestrictToCharSet is not read on
			// this path.
			if (!String.IsNullOrEmpty(textFieldDescription.CharacterSet))
				icrField.CharacterSet = RsoHelper.GetRecoStarCharacterSet(textFieldDescription.CharacterSet);

			icrField.NumberOfLines = RsoHelper.GetIcrFieldNumberOfLines(textFieldDescription);
			if (textFieldDescription.BounderyHandling)
				icrField.TopBoundaryHandling = icrField.BottomBoundaryHandling = IcrField.EBoundaryHandling.BH_INVERSE_AND_HOLE;
			else
				icrField.TopBoundaryHandling = icrField.BottomBoundaryHandling = IcrField.EBoundaryHandling.BH_OFF;

			// These casts map the description's enums onto the engine's enums by numeric value, so
			// the values of ReaderMode, TextFont and TextSyntax must match the engine's.
			icrField.ReaderSelection = (IcrField.EReaderSelection)textFieldDescription.Reader;
			icrField.Font = (IcrField.EFont)textFieldDescription.Font;
			icrField.SyntaxMode = (IcrField.ESyntaxMode)textFieldDescription.Syntax;
			icrField.LogicalContext = textFieldDescription.UseLogicalContext ? IcrField.ELogicalContext.LC_ON : IcrField.ELogicalContext.LC_OFF;
			icrField.TrigramMode = textFieldDescription.UseTrigrams ? IcrField.ETrigramMode.TM_STANDARD : IcrField.ETrigramMode.TM_OFF;

			if (!String.IsNullOrEmpty(textFieldDescription.DictionaryFileName))
				icrField.DictionaryFileName = textFieldDescription.DictionaryFileName;

			// Setting a height can throw. Any exception is rethrown as ArgumentOutOfRangeException
			// carrying the original message, and the same pattern guards pitch and confidence
			// below.
			try
			{
				//if param not set, use defaults in PEngine
				if (textFieldDescription.HandprintHeight > 0)
					icrField.HandprintHeight = (IcrField.EHandprintHeight)RsoHelper.GetHundredthMM(textFieldDescription.HandprintHeight);
				else
					icrField.HandprintHeight = IcrField.EHandprintHeight.Undefined;

				if (textFieldDescription.MachinetypeHeight > 0)
					icrField.MachinetypeHeight = (IcrField.EMachinetypeHeight)RsoHelper.GetHundredthMM(textFieldDescription.MachinetypeHeight);
				else
					icrField.MachinetypeHeight = IcrField.EMachinetypeHeight.Undefined;
			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Height out of range [{0}].", ex.Message));
			}

			try
			{
				//if param not set, use defaults in PEngine
				if (textFieldDescription.HandprintPitch > 0)
				{
					icrField.HandprintPitch = (IcrField.EHandprintPitch)RsoHelper.GetHundredthMM(textFieldDescription.HandprintPitch);
				}
				else
				{
					// Non-positive pitches other than -2 and -3 fall back to Undefined. For
					// example, 0 or -1 gives Undefined, while -2 is cast to the engine enum value
					// -2.
					if (textFieldDescription.HandprintPitch == -2d
						|| textFieldDescription.HandprintPitch == -3d)
					{
						icrField.HandprintPitch = (IcrField.EHandprintPitch)(int)textFieldDescription.HandprintPitch;
					}
					else
						icrField.HandprintPitch = IcrField.EHandprintPitch.Undefined;
				}

				if (textFieldDescription.MachinetypePitch > 0)
				{
					icrField.MachinetypePitch = (IcrField.EMachinetypePitch)RsoHelper.GetHundredthMM(textFieldDescription.MachinetypePitch);
				}
				else
				{
					if (textFieldDescription.MachinetypePitch == -2d
						|| textFieldDescription.MachinetypePitch == -3d)
					{
						icrField.MachinetypePitch = (IcrField.EMachinetypePitch)(int)textFieldDescription.MachinetypePitch;
					}
					else
						icrField.MachinetypePitch = IcrField.EMachinetypePitch.Undefined;
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Pitch out of range [{0}].", ex.Message));
			}

			try
			{
				// Unlike height and pitch, a confidence of 0 is an explicit value; only negative
				// numbers select Undefined. For example, the default of 40 goes through
				// RsoHelper.GetRecoStarConfidence.
				if (textFieldDescription.HandprintMinConfidence >= 0)
					icrField.HandprintMinConfidence = (IcrField.EMinConfidence)RsoHelper.GetRecoStarConfidence(textFieldDescription.HandprintMinConfidence);
				else
					icrField.HandprintMinConfidence = IcrField.EMinConfidence.Undefined; //RSOEngine Default

				if (textFieldDescription.MachinetypeMinConfidence >= 0)
					icrField.MachinetypeMinConfidence = (IcrField.EMinConfidence)RsoHelper.GetRecoStarConfidence(textFieldDescription.MachinetypeMinConfidence);
				else
					icrField.MachinetypeMinConfidence = IcrField.EMinConfidence.Undefined; //RSOEngine Default
			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Min confidence out of range [{0}].", ex.Message));
			}

			// PassThrough is left untouched when the country is "THAILAND" and line images are
			// received, and for every box-read description. In all other cases it is set from
			// LineImagesMode.
			if (textFieldDescription.Country != "THAILAND" || textFieldDescription.LineImagesMode != LineImagesProduceMode.Receive)
			{
				//except for boxread: Dont modify the passthrough element
				if (!(textFieldDescription is RsoBoxReadFieldDescription))
					icrField.PassThrough = RsoHelper.GetPassThroughString(textFieldDescription.LineImagesMode);
			}
		}

		/// <summary>
		/// </summary>
		/// <param name="textFieldDescription"></param>
		/// <param name="fullPageField"></param>
		public static void ApplyTextFieldDescription(RsoTextFieldDescription textFieldDescription, FullPageField fullPageField)
		{
			RsoHelper.SetRecoStarFieldZone(textFieldDescription, fullPageField.Zone);

			// Output is restricted only when a character set is given and RestrictToCharSet is
			// true. Otherwise restriction is turned off and no character set is assigned.
			if (!String.IsNullOrEmpty(textFieldDescription.CharacterSet) && textFieldDescription.RestrictToCharSet)
			{
				fullPageField.CharacterSet = RsoHelper.GetRecoStarCharacterSet(textFieldDescription.CharacterSet);
				fullPageField.RestrictOutputToCharacterSet = FullPageField.ERestrictOutputToCharacterSet.RC_SET;
			}
			else
				fullPageField.RestrictOutputToCharacterSet = FullPageField.ERestrictOutputToCharacterSet.RC_OFF;

			fullPageField.NumberOfLines = RsoHelper.GetFullPageFieldNumberOfLines(textFieldDescription);
			// Only Machineprint maps to the machine font; every other font, Unknown included,
			// becomes FO_NO.
			if (textFieldDescription.Font == TextFont.Machineprint)
				fullPageField.Font = FullPageField.EFont.FO_M;
			else
				fullPageField.Font = FullPageField.EFont.FO_NO;

			// Alphanumerical and Numerical carry over by numeric value; any other syntax becomes
			// SE_STANDARD.
			if (textFieldDescription.Syntax == TextSyntax.Alphanumerical || textFieldDescription.Syntax == TextSyntax.Numerical)
				fullPageField.SyntaxMode = (FullPageField.ESyntaxMode)textFieldDescription.Syntax;
			else
				fullPageField.SyntaxMode = FullPageField.ESyntaxMode.SE_STANDARD;

			fullPageField.LogicalContext = textFieldDescription.UseLogicalContext ? FullPageField.ELogicalContext.LC_ON : FullPageField.ELogicalContext.LC_OFF;
			fullPageField.TrigramMode = textFieldDescription.UseTrigrams ? FullPageField.ETrigramMode.TM_STANDARD : FullPageField.ETrigramMode.TM_OFF;

			if (!String.IsNullOrEmpty(textFieldDescription.DictionaryFileName))
				fullPageField.DictionaryFileName = textFieldDescription.DictionaryFileName;

			try
			{
				// Only machinetype height, pitch and confidence apply here; the handprint values
				// and BounderyHandling are not used on this path.
				if (textFieldDescription.MachinetypeHeight > 0)
					fullPageField.MachinetypeHeight = (FullPageField.EMachinetypeHeight)RsoHelper.GetHundredthMM(textFieldDescription.MachinetypeHeight);
				else
					fullPageField.MachinetypeHeight = FullPageField.EMachinetypeHeight.Undefined;

			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Height out of range [{0}].", ex.Message));
			}

			try
			{
				if (textFieldDescription.MachinetypePitch > 0)
				{
					fullPageField.MachinetypePitch = (FullPageField.EMachinetypePitch)RsoHelper.GetHundredthMM(textFieldDescription.MachinetypePitch);
				}
				else
				{
					if (textFieldDescription.MachinetypePitch == -2d
						|| textFieldDescription.MachinetypePitch == -3d)
					{
						fullPageField.MachinetypePitch = (FullPageField.EMachinetypePitch)(int)textFieldDescription.MachinetypePitch;
					}
					else
						fullPageField.MachinetypePitch = FullPageField.EMachinetypePitch.Undefined;
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Pitch out of range [{0}].", ex.Message));
			}

			try
			{
				if (textFieldDescription.MachinetypeMinConfidence >= 0)
					fullPageField.MachinetypeMinConfidence = (FullPageField.EMinConfidence)RsoHelper.GetRecoStarConfidence(textFieldDescription.MachinetypeMinConfidence);
				else
					fullPageField.MachinetypeMinConfidence = FullPageField.EMinConfidence.Undefined; //RSOEngine Default
			}
			catch (Exception ex)
			{
				throw new ArgumentOutOfRangeException(string.Format("RsoTextProjectCreator: Min confidence out of range [{0}].", ex.Message));
			}

			fullPageField.ReaderSelection = (IcrField.EReaderSelection)textFieldDescription.Reader;
			// ETextMode affects reading only here, on the full-page path.
			fullPageField.ProcessingMode = RsoHelper.GetRecoStarProcessingMode(textFieldDescription.ETextMode);
			// Unlike in the ICR overload, PassThrough is always set here, with no exception for
			// country or box-read descriptions.
			fullPageField.PassThrough = RsoHelper.GetPassThroughString(textFieldDescription.LineImagesMode);
		}

		#endregion Static Methods

		#endregion IRsoProjectCreator Members
	}
}
