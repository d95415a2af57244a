using System;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;
using RecoStar.Parameter.Recognition;
using RecoStar.Result.Parser;
using RecoStar.Runtime;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// The engine-specific part of the recognition: the OCR engine's licence, the recognition
	/// project and its run on a page image.
	/// </summary>
	public class RecostarEngine : IDisposable
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(RecostarEngine));
		private PProject project;

		/// <summary>Loads the engine's licence, then the project.</summary>
		public RecostarEngine(string projectPath)
		{
			RecoStar.Runtime.InternalFunctions.LoadLibrary("BatchProcess");
			if (!RSOLicense.IsLoaded && !RSOLicense.LoadFromFile(Path.Combine(RecognitionHelper.GetAssemblyDir(), "str408.txt")))
				throw new Exception("Initialising the recognition failed: License is invalid.");
			if (!File.Exists(projectPath))
				throw new FileNotFoundException("The recognition project '" + projectPath + "' does not exist.", projectPath);
			project = PProject.LoadFromFile(projectPath);
			if (!project.CheckRequirements() || !project.Init())
				throw new Exception("Initialising the recognition project '" + projectPath + "' failed.");
		}

		/// <summary>Is it a forms project (one that classifies its pages)?</summary>
		public bool IsFormsProject
		{
			get { return project.Operator is FormOperator; }
		}

		/// <summary>The names of the project's recognition fields.</summary>
		public string[] FieldNames
		{
			get
			{
				System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
				FormOperator forms = project.Operator as FormOperator;
				if (forms != null)
				{
					foreach (FormRecoOperator form in forms.Forms)
						names.AddRange(form.RecoOperators.Names);
				}
				return names.ToArray();
			}
		}

		/// <summary>The project's result on the page image.</summary>
		public PTagWorkItem Recognize(string imagePath)
		{
			trace.WriteFiner("Recognizing " + imagePath);
			using (PImageWorkItem image = PImageWorkItem.LoadFromFile(imagePath, string.Empty))
			{
				if (!project.Work(image, false))
					throw new Exception("Recognizing the image '" + imagePath + "' failed.");
				return project.OutputWorkItem as PTagWorkItem;
			}
		}

		/// <summary>Is the read area the page's full text field?</summary>
		public static bool IsFullPageField(ReadAreaParser readArea)
		{
			return RecognitionHelper.IsFullPageFieldName(readArea.Name);
		}

		public void Dispose()
		{
			if (project != null)
			{
				project.Term();
				project.Dispose();
				project = null;
			}
		}
	}
}
