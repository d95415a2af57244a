using System.Windows.Forms;
using DrabeTix.ArtClient.Properties;
using Infragistics.Win;

namespace DrabeTix.ArtClient.Properties
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DrabeTix.ArtClient.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string AddTableRow
		{
			get
			{
				return ResourceManager.GetString("AddTableRow", resourceCulture);
			}
		}

		internal static string ArgumentHasWrongType
		{
			get
			{
				return ResourceManager.GetString("ArgumentHasWrongType", resourceCulture);
			}
		}

		internal static string Candidate
		{
			get
			{
				return ResourceManager.GetString("Candidate", resourceCulture);
			}
		}

		internal static string CandidateFirst
		{
			get
			{
				return ResourceManager.GetString("CandidateFirst", resourceCulture);
			}
		}

		internal static string CandidateHasError
		{
			get
			{
				return ResourceManager.GetString("CandidateHasError", resourceCulture);
			}
		}

		internal static string CandidateHasLowConfidence
		{
			get
			{
				return ResourceManager.GetString("CandidateHasLowConfidence", resourceCulture);
			}
		}

		internal static string CandidateHasNoSpecifiedError
		{
			get
			{
				return ResourceManager.GetString("CandidateHasNoSpecifiedError", resourceCulture);
			}
		}

		internal static string CandidateId
		{
			get
			{
				return ResourceManager.GetString("CandidateId", resourceCulture);
			}
		}

		internal static string CandidateLast
		{
			get
			{
				return ResourceManager.GetString("CandidateLast", resourceCulture);
			}
		}

		internal static string CandidateNext
		{
			get
			{
				return ResourceManager.GetString("CandidateNext", resourceCulture);
			}
		}

		internal static string CandidateNextForTraining
		{
			get
			{
				return ResourceManager.GetString("CandidateNextForTraining", resourceCulture);
			}
		}

		internal static string CandidatePrevious
		{
			get
			{
				return ResourceManager.GetString("CandidatePrevious", resourceCulture);
			}
		}

		internal static string CandidateXOfY
		{
			get
			{
				return ResourceManager.GetString("CandidateXOfY", resourceCulture);
			}
		}

		internal static string CannotConnectARTDatabase
		{
			get
			{
				return ResourceManager.GetString("CannotConnectARTDatabase", resourceCulture);
			}
		}

		internal static string ChangeDocumentType
		{
			get
			{
				return ResourceManager.GetString("ChangeDocumentType", resourceCulture);
			}
		}

		internal static string ClickHereToEdit
		{
			get
			{
				return ResourceManager.GetString("ClickHereToEdit", resourceCulture);
			}
		}

		internal static string ComputerNameAndRepositoryNameNotSet
		{
			get
			{
				return ResourceManager.GetString("ComputerNameAndRepositoryNameNotSet", resourceCulture);
			}
		}

		internal static string ComputerNameNotSet
		{
			get
			{
				return ResourceManager.GetString("ComputerNameNotSet", resourceCulture);
			}
		}

		internal static string Confidence
		{
			get
			{
				return ResourceManager.GetString("Confidence", resourceCulture);
			}
		}

		internal static string ConnectionTestFailed
		{
			get
			{
				return ResourceManager.GetString("ConnectionTestFailed", resourceCulture);
			}
		}

		internal static string DeleteAllTableRows
		{
			get
			{
				return ResourceManager.GetString("DeleteAllTableRows", resourceCulture);
			}
		}

		internal static string DeleteTableRow
		{
			get
			{
				return ResourceManager.GetString("DeleteTableRow", resourceCulture);
			}
		}

		internal static string DocumentIdNotInRepository
		{
			get
			{
				return ResourceManager.GetString("DocumentIdNotInRepository", resourceCulture);
			}
		}

		internal static string DocumentType
		{
			get
			{
				return ResourceManager.GetString("DocumentType", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap EditCandidateImage
		{
			get
			{
				object obj = ResourceManager.GetObject("EditCandidateImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string EmptyPool
		{
			get
			{
				return ResourceManager.GetString("EmptyPool", resourceCulture);
			}
		}

		internal static string Field
		{
			get
			{
				return ResourceManager.GetString("Field", resourceCulture);
			}
		}

		internal static string FieldFirst
		{
			get
			{
				return ResourceManager.GetString("FieldFirst", resourceCulture);
			}
		}

		internal static string FieldLast
		{
			get
			{
				return ResourceManager.GetString("FieldLast", resourceCulture);
			}
		}

		internal static string FieldNext
		{
			get
			{
				return ResourceManager.GetString("FieldNext", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap FieldNextImage
		{
			get
			{
				object obj = ResourceManager.GetObject("FieldNextImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string FieldPrevious
		{
			get
			{
				return ResourceManager.GetString("FieldPrevious", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap FieldPreviousImage
		{
			get
			{
				object obj = ResourceManager.GetObject("FieldPreviousImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap FirstImage
		{
			get
			{
				object obj = ResourceManager.GetObject("FirstImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string ForTrainCandidateClickHere
		{
			get
			{
				return ResourceManager.GetString("ForTrainCandidateClickHere", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ImageNextImage
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageNextImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap ImagePreviousImage
		{
			get
			{
				object obj = ResourceManager.GetObject("ImagePreviousImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string InsertTableRowAbove
		{
			get
			{
				return ResourceManager.GetString("InsertTableRowAbove", resourceCulture);
			}
		}

		internal static string InsertTableRowBelow
		{
			get
			{
				return ResourceManager.GetString("InsertTableRowBelow", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap LastImage
		{
			get
			{
				object obj = ResourceManager.GetObject("LastImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap NextImage
		{
			get
			{
				object obj = ResourceManager.GetObject("NextImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap NextUntrainedImage
		{
			get
			{
				object obj = ResourceManager.GetObject("NextUntrainedImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string no
		{
			get
			{
				return ResourceManager.GetString("no", resourceCulture);
			}
		}

		internal static string NoDocumentSelected
		{
			get
			{
				return ResourceManager.GetString("NoDocumentSelected", resourceCulture);
			}
		}

		internal static string OpenFoundedSample
		{
			get
			{
				return ResourceManager.GetString("OpenFoundedSample", resourceCulture);
			}
		}

		internal static string Page
		{
			get
			{
				return ResourceManager.GetString("Page", resourceCulture);
			}
		}

		internal static string PageFirst
		{
			get
			{
				return ResourceManager.GetString("PageFirst", resourceCulture);
			}
		}

		internal static string PageLast
		{
			get
			{
				return ResourceManager.GetString("PageLast", resourceCulture);
			}
		}

		internal static string PageNext
		{
			get
			{
				return ResourceManager.GetString("PageNext", resourceCulture);
			}
		}

		internal static string PagePrevious
		{
			get
			{
				return ResourceManager.GetString("PagePrevious", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap PreviousImage
		{
			get
			{
				object obj = ResourceManager.GetObject("PreviousImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string RepositoryInfo
		{
			get
			{
				return ResourceManager.GetString("RepositoryInfo", resourceCulture);
			}
		}

		internal static string RepositoryNameNotSet
		{
			get
			{
				return ResourceManager.GetString("RepositoryNameNotSet", resourceCulture);
			}
		}

		internal static string RepositoryNotConnected
		{
			get
			{
				return ResourceManager.GetString("RepositoryNotConnected", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap RowAddAfterImage
		{
			get
			{
				object obj = ResourceManager.GetObject("RowAddAfterImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap RowAddBeforeImage
		{
			get
			{
				object obj = ResourceManager.GetObject("RowAddBeforeImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap RowAddImage
		{
			get
			{
				object obj = ResourceManager.GetObject("RowAddImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap RowDeleteImage
		{
			get
			{
				object obj = ResourceManager.GetObject("RowDeleteImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string Sample
		{
			get
			{
				return ResourceManager.GetString("Sample", resourceCulture);
			}
		}

		internal static string Save
		{
			get
			{
				return ResourceManager.GetString("Save", resourceCulture);
			}
		}

		internal static string SaveAndGoNext
		{
			get
			{
				return ResourceManager.GetString("SaveAndGoNext", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap SaveAndGoNextImage
		{
			get
			{
				object obj = ResourceManager.GetObject("SaveAndGoNextImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string SaveForArtSelfLearner
		{
			get
			{
				return ResourceManager.GetString("SaveForArtSelfLearner", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap SaveImage
		{
			get
			{
				object obj = ResourceManager.GetObject("SaveImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string SessionNotConnected
		{
			get
			{
				return ResourceManager.GetString("SessionNotConnected", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ShowCandidateArtResultImage
		{
			get
			{
				object obj = ResourceManager.GetObject("ShowCandidateArtResultImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap ShowCandidateSampleImage
		{
			get
			{
				object obj = ResourceManager.GetObject("ShowCandidateSampleImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string ShowDetails
		{
			get
			{
				return ResourceManager.GetString("ShowDetails", resourceCulture);
			}
		}

		internal static string ShowSample
		{
			get
			{
				return ResourceManager.GetString("ShowSample", resourceCulture);
			}
		}

		internal static string StateMessage
		{
			get
			{
				return ResourceManager.GetString("StateMessage", resourceCulture);
			}
		}

		internal static string StringCannotBeEmpty
		{
			get
			{
				return ResourceManager.GetString("StringCannotBeEmpty", resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap TableDeleteImage
		{
			get
			{
				object obj = ResourceManager.GetObject("TableDeleteImage", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static string TextArtResultError
		{
			get
			{
				return ResourceManager.GetString("TextArtResultError", resourceCulture);
			}
		}

		internal static string TextArtResultNoSample
		{
			get
			{
				return ResourceManager.GetString("TextArtResultNoSample", resourceCulture);
			}
		}

		internal static string TextArtResultSampleNotOK
		{
			get
			{
				return ResourceManager.GetString("TextArtResultSampleNotOK", resourceCulture);
			}
		}

		internal static string TextArtResultSampleOK
		{
			get
			{
				return ResourceManager.GetString("TextArtResultSampleOK", resourceCulture);
			}
		}

		internal static string TextSample
		{
			get
			{
				return ResourceManager.GetString("TextSample", resourceCulture);
			}
		}

		internal static string TextTrainingError
		{
			get
			{
				return ResourceManager.GetString("TextTrainingError", resourceCulture);
			}
		}

		internal static string TextTrainingNoSample
		{
			get
			{
				return ResourceManager.GetString("TextTrainingNoSample", resourceCulture);
			}
		}

		internal static string TextTrainingSampleNotOK
		{
			get
			{
				return ResourceManager.GetString("TextTrainingSampleNotOK", resourceCulture);
			}
		}

		internal static string TextTrainingSampleOK
		{
			get
			{
				return ResourceManager.GetString("TextTrainingSampleOK", resourceCulture);
			}
		}

		internal static string Trained
		{
			get
			{
				return ResourceManager.GetString("Trained", resourceCulture);
			}
		}

		internal static string Valid
		{
			get
			{
				return ResourceManager.GetString("Valid", resourceCulture);
			}
		}

		internal static string yes
		{
			get
			{
				return ResourceManager.GetString("yes", resourceCulture);
			}
		}
	}
}
