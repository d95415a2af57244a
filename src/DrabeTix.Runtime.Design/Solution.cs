using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design 
{
	/// <summary>
	/// Creates a new module solution from template files and reads project data back from a built
	/// solution. Error reporting is mostly by message box plus a false or empty return value.
	/// </summary>
	internal class Solution
	{
		// Working members
		private WizardSettings wizardSettings;

		// Static methods
		public static string Build(string solutionFile)
		{
			string msbuildFile, output;
			System.Diagnostics.Process process;
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

			try
			{			
				// solution must exist
				if (!File.Exists(solutionFile))
				{
					MessageBox.Show("Cannot build, solution file " + solutionFile + " does not exist.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return string.Empty;
				}

				// set msbuild.exe
				msbuildFile = Path.Combine(Paths.FrameworkDir, "msbuild.exe");

				// build solution
				process = new System.Diagnostics.Process();
				startInfo = new System.Diagnostics.ProcessStartInfo();
				// The solution path is quoted so paths with spaces reach msbuild as one argument,
				// and /v:quiet keeps the captured output short.
				startInfo.Arguments = "\"" + solutionFile + "\"" + " /v:quiet";
				startInfo.FileName = msbuildFile;
				startInfo.RedirectStandardOutput = true;
				startInfo.RedirectStandardError = true;
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;
				process.StartInfo = startInfo;
				process.Start();				
				// Standard output is read to the end before WaitForExit so the child cannot block
				// on a full output pipe. Standard error is redirected but never read.
				output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();

				// Any non-zero positive exit code is treated as a failed build and ends up in the
				// catch block, so the caller gets an empty string.
				if (process.ExitCode > 0)			// catch all errors
					throw new Exception("Error building solution");

				// return output
				return output;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error building solution: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return string.Empty;
			}
		}

		/// <summary>
		/// The steps run in a fixed order. Files are copied first and then edited in place, and
		/// later steps read paths the earlier ones created. Each step reports its own error and
		/// returns false, and the first failure stops the chain without undoing files already
		/// written.
		/// </summary>
		public bool Generate(WizardSettings settings)
		{
			try
			{
				// set settings
				wizardSettings = settings;

				// delete eventually existing directory
				DeleteExistingDirectory();
				
				// create new directory and copy solution file
				if (!CopySolution())
					return false;

				// copy runtime project and project user files
				if (!CopyRuntimeProject())
					return false;		

				// copy module source project and sources
				if (!CopySources(wizardSettings.SourceProjectPath, wizardSettings.ProjectPath, wizardSettings.SourceProjectFile))
					return false;

				// edit solution
				if (!EditSolution())
					return false;

				// edit runtime project to new module name
				if (!EditRuntimeProject())
					return false;

                // edit classes with new module name etc.
                if (!EditClasses())
                    return false;

				// edit runtime project user file to start full framework debugger
				if (!EditRuntimeProjectUserFile())
					return false;

                // create the modules folder in the project so the default package is copied there when build of project module is done
                string modulePath = Paths.ProjectModulesPath;
                // The modules folder is created here so the default package has a target when the
                // module project is built.
                if (!Directory.Exists(modulePath))
                {
                    Directory.CreateDirectory(modulePath);
                }

				return true;
			}
			catch (Exception ex)
			{
				// This rethrow keeps only the message, so the original stack trace is lost.
				throw new Exception("Error generating solution: " + ex.Message);
			}
		}

		public ArrayList GetProjectFiles(string solutionFile)
		{
			ArrayList files = new ArrayList();

			try
			{
				// check requested solution file
				if (!File.Exists(solutionFile))
					throw new Exception("Solution file " + solutionFile + " does not exist.");

				// open stream
				StreamReader stream = new StreamReader(solutionFile);

				// read all lines in file
				while (!stream.EndOfStream)
				{
					string line = stream.ReadLine();
				
					// if line contains project keyword
					if (line.StartsWith("Project"))
					{
						// A solution Project line is split on commas, and every quoted part ending
						// in csproj or vbproj is taken as a path relative to the solution folder.
						string[] parts = line.Split(Convert.ToChar(","));

						foreach (string p in parts)
						{
							string part = p;

							// only select "part" if it ends with csproj or vbproj
							part = part.Trim();
							part = part.Trim(Convert.ToChar("\""));
							if (part.EndsWith("csproj") || part.EndsWith("vbproj"))
								files.Add(Path.Combine(Path.GetDirectoryName(solutionFile), part));
						}
					}
				}

				// close reader
				stream.Close();

				return files;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error reading solution " + solutionFile + ": " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On any error the list is cleared, so callers never see a partial list.
				files.Clear();
				return files;
			}
		}

		public string GetAssemblyName(string projFile)
		{
			try
			{
				if (!File.Exists(projFile))
					return "";

				// create new document
				XmlDocument doc = new XmlDocument();
				// Setting XmlResolver to null stops external entities and DTDs from being resolved
				// while the project file loads.
				doc.XmlResolver = null;

				// load xml file
				doc.Load(projFile);

				// define element and namespace and prepare select
				XmlElement elem;
				XmlNamespaceManager nameSpace = new XmlNamespaceManager(doc.NameTable);
				// Project files use the msbuild 2003 namespace, so the XPath needs a prefix bound
				// to it. Without the prefix nothing would match.
				nameSpace.AddNamespace("ns","http://schemas.microsoft.com/developer/msbuild/2003");

				// select all elements
				elem = (XmlElement)doc.SelectSingleNode(@"/ns:Project/ns:PropertyGroup/ns:AssemblyName", nameSpace);
				if (elem == null)
					return "";

				return elem.InnerText;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error reading project " + projFile + ": " + ex.Message,"Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return "";
			}
		}

		public ArrayList GetDlls(string solutionFile)
		{
			ArrayList dlls = new ArrayList();

			// get list of project files
			ArrayList projFiles = GetProjectFiles(solutionFile);

			// get dll for every project file
			foreach (string projFile in projFiles)
			{
				string file = projFile;

				// get assembly name of project
				string dll = GetAssemblyName(file);
				// An empty string is added when a project has no AssemblyName, so the result has
				// one entry per project file, in the same order.
				dlls.Add(dll);
			}

			return dlls;
		}

		// Helper methods
		private void DeleteExistingDirectory()
		{
			// check if module name exists
			if (string.IsNullOrEmpty(wizardSettings.ModuleNameWellFormed))
				return;

			// make solution path
			string path = wizardSettings.SolutionPath;
			// Only the folder named after the well-formed module name is deleted, together with
			// all its contents. If that name is empty, nothing is deleted.
			path = Path.Combine(path,wizardSettings.ModuleNameWellFormed);

			if (Directory.Exists(path))
				Directory.Delete(path,true);
		}

		private bool CopySolution()
		{
			try
			{
				string destPath = Path.GetDirectoryName(wizardSettings.SolutionFile);
			    if (!Directory.Exists(destPath))
					Directory.CreateDirectory(destPath);

				string src = wizardSettings.SourceSolutionFile;
				string dest = wizardSettings.SolutionFile;
				if (!CopyFile(src,dest))
					return false;

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error copying solution: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private bool CopyRuntimeProject()
		{
			try
			{
				// make directory
				string destPath = wizardSettings.ProjectPath;
				if (!Directory.Exists(destPath))
					Directory.CreateDirectory(destPath);
				
				// copy csproj to destPath
				string src = wizardSettings.SourceProjectFile;
				if (!File.Exists(src))
				{
					MessageBox.Show(src + " does not exist.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				string dest = wizardSettings.ProjectFile;
				if (!CopyFile(src,dest))
					return false;

				// copy csproj.user to destPath
				src = wizardSettings.SourceProjectUserFile;
				if (!File.Exists(src))
				{
					MessageBox.Show(src + " does not exist.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				
				dest = wizardSettings.ProjectUserFile;
				if (!CopyFile(src,dest))
					return false;

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error copying runtime project: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}		
		}

		public bool EditRuntimeProjectUserFile()
		{
			try
			{
				// open csproj.user again
				VisualStudioProjectUserFile projUserFile = VisualStudioProjectUserFile.Create(wizardSettings.ProjectUserFile);

				// set full debugger in and save
				projUserFile.SetDebugEXEToDrabetix();
				projUserFile.Save();

				return true;
			}
			catch (Exception)
			{
				return false;
			}						
		}

		/// <summary>
		/// Copies every file listed as Compile, EmbeddedResource or None in the template project
		/// into the new project folder. Each relative Include path is kept.
		/// </summary>
		private bool CopySources(string srcPath, string destPath, string projFile)
		{
			try
			{
				// create doc and load project file
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(projFile);

				// define element and namespace and prepare select
				XmlNodeList nodes;
				XmlNamespaceManager nameSpace = new XmlNamespaceManager(doc.NameTable);
				nameSpace.AddNamespace("ns","http://schemas.microsoft.com/developer/msbuild/2003");

				// select compile nodes
				nodes = doc.SelectNodes(@"/ns:Project/ns:ItemGroup/ns:Compile", nameSpace);
				if (!CopySourcesFromXmlGroup(srcPath,destPath,nodes))
					return false;

				// select embedded resource
				nodes = doc.SelectNodes(@"/ns:Project/ns:ItemGroup/ns:EmbeddedResource", nameSpace);
				if (!CopySourcesFromXmlGroup(srcPath,destPath,nodes))
					return false;

				// select none
				nodes = doc.SelectNodes(@"/ns:Project/ns:ItemGroup/ns:None", nameSpace);
				if (!CopySourcesFromXmlGroup(srcPath,destPath,nodes))
					return false;

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error copying sources: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}		
		}

		private bool CopySourcesFromXmlGroup(string srcPath, string destPath, XmlNodeList nodes)
		{
			try
			{
				// enumerate nodes
				foreach (XmlElement node in nodes)
				{
					// declare vars
					XmlElement elem;
					string attrib, src, dest;

					// get attribute element
					elem = node;
				
					// get attribute
					attrib = elem.GetAttribute("Include");

					// get src and dest by replacing "MyModule" with new module name
					src = Path.Combine(srcPath,attrib);
					// Only the destination name is renamed. For example, Include "MyModule.cs"
					// with module "Foo" copies srcPath\MyModule.cs to destPath\Foo.cs.
					dest = Path.Combine(destPath,attrib.Replace("MyModule",wizardSettings.ModuleNameWellFormed));

					// copy source file
					if (!CopySourceFile(src,dest))
						return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error copying from xmlgroup: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private bool EditSolution()
		{
			try
			{
				// set filename
				string filename = wizardSettings.SolutionFile;

				// check if file exists
				if (!File.Exists(filename))
					throw new Exception("Solution file " + filename + " does not exist.");

				// open stream
				StreamReader oldFile = new StreamReader(filename);

				// read old content
				string newContent = oldFile.ReadToEnd();

				// close stream
				oldFile.Close();

				// delete old file
				File.Delete(filename);

				// replace my strings
				newContent = newContent.Replace("MyModuleCombined", wizardSettings.ModuleNameWellFormed);
				// "MyModuleCombined" must be replaced before "MyModule". Otherwise its "MyModule"
				// prefix would be replaced first and leave a leftover "Combined" suffix.
				newContent = newContent.Replace("MyModule", wizardSettings.ModuleNameWellFormed);
			
				// open new file file
				StreamWriter newFile = new StreamWriter(filename);

				// write new content
				newFile.Write(newContent);

				// close file
				newFile.Close();

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error editing solution: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private bool EditRuntimeProject()
		{
			try
			{
				VisualStudioProjectFile projFile = new VisualStudioProjectFile();
				projFile.Init(wizardSettings);
				projFile.SetAssemblyName();
				projFile.SetRootNameSpace();
				projFile.SetPostBuildEvent();
				projFile.SetReferences();

				// save
				projFile.Save();

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error changing the components.xml file: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}		
		}

		private bool EditClasses()
		{
			try
			{
				// do class file
				string filename = wizardSettings.ClassFile;

				// setup list to replace
				ArrayList r = new ArrayList();
				r.Add(new System.Collections.DictionaryEntry("MyModuleNamespace", wizardSettings.Namespace));			
				r.Add(new System.Collections.DictionaryEntry("MyName", wizardSettings.ModuleName));			
				r.Add(new System.Collections.DictionaryEntry("MyRole", wizardSettings.Role));			
				r.Add(new System.Collections.DictionaryEntry("MyDescription", wizardSettings.DescriptionNoCr));		
				r.Add(new System.Collections.DictionaryEntry("MyManufacturer", wizardSettings.Manufacturer));				
				// "MyModule" comes last because the longer placeholders such as
				// "MyModuleNamespace" contain it. Replacements run in list order, one after
				// another over the result.
				r.Add(new System.Collections.DictionaryEntry("MyModule", wizardSettings.ClassName));						
				
				// replace data
				if (!ReplaceInFile(filename,r))
					return false;

				// do assemblyinfo.cs
				filename = Path.Combine(wizardSettings.PropertiesPath,"AssemblyInfo" + wizardSettings.LanguageFileExtension);

				// setup list to replace
				r = new ArrayList();
				// The order here follows the same rule: the longer placeholder goes before its
				// prefix.
				r.Add(new System.Collections.DictionaryEntry("MyModuleCombined", wizardSettings.ModuleName));			
				r.Add(new System.Collections.DictionaryEntry("MyModule", wizardSettings.ModuleName));		
				
				// replace data
				if (!ReplaceInFile(filename,r))
					return false;

				// do Resources.Designer (only VB)
				if (wizardSettings.Language == WizardSettings.ProgrammingLanguage.VisualBasic)
				{
					filename = Path.Combine(wizardSettings.PropertiesPath,"Resources.Designer" + wizardSettings.LanguageFileExtension);
					if (!ReplaceInFile(filename,"MyModule", wizardSettings.Namespace))
						return false;
				}

				// do Settings.Designer (only VB)
				if (wizardSettings.Language == WizardSettings.ProgrammingLanguage.VisualBasic)
				{
					filename = Path.Combine(wizardSettings.PropertiesPath,"Settings.Designer" + wizardSettings.LanguageFileExtension);
					if (!ReplaceInFile(filename,"MyModule", wizardSettings.Namespace))
						return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error editing solution: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private bool ReplaceInFile(string filename, string srcString, string destString)
		{
			try
			{
				// check if file exists
				if (!File.Exists(filename))
					throw new Exception("Source file " + filename + " does not exist.");

				// open stream
				StreamReader oldFile = new StreamReader(filename);

				// read old content
				string newContent = oldFile.ReadToEnd();

				// close stream
				oldFile.Close();

				// delete old file
				File.Delete(filename);

				// replace my strings
				newContent = newContent.Replace(srcString, destString);
			
				// open new file file
				StreamWriter newFile = new StreamWriter(filename);

				// write new content
				newFile.Write(newContent);

				// close file
				newFile.Close();

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error editing file: " + filename + ": " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}			
		}

		/// <summary>
		/// The whole file is read, deleted and then rewritten. If writing fails after the delete,
		/// the file is gone.
		/// </summary>
		private bool ReplaceInFile(string filename, ArrayList list)
		{
			try
			{
				// check if file exists
				if (!File.Exists(filename))
					throw new Exception("Source file " + filename + " does not exist.");

				// open stream
				StreamReader oldFile = new StreamReader(filename);

				// read old content
				string newContent = oldFile.ReadToEnd();

				// close stream
				oldFile.Close();

				// delete old file
				File.Delete(filename);

				// replace my strings
				foreach (System.Collections.DictionaryEntry entry in list)
					newContent = newContent.Replace(entry.Key.ToString(),entry.Value.ToString());
			
				// open new file file
				StreamWriter newFile = new StreamWriter(filename);

				// write new content
				newFile.Write(newContent);

				// close file
				newFile.Close();

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error editing file: " + filename + ": " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}			
		}
 		
		// function to copy file, delete dest file if it exists
		private bool CopyFile(string src, string dest)
		{
			try
			{
				if (File.Exists(dest))
					File.Delete(dest);

				File.Copy(src,dest);
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Copying file " + src + " to " + dest + " failed: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		// function to copy source file, create dest dir if not exist and delete dest file if it exists
		private bool CopySourceFile(string src, string dest)
		{
			try
			{
				// only copy if source file exists - could be visual studio autocode which doesn't exist in file system
				if (!File.Exists(src))
					return true;

				if (!Directory.Exists(Path.GetDirectoryName(dest)))
					Directory.CreateDirectory(Path.GetDirectoryName(dest));

				if (File.Exists(dest))
					File.Delete(dest);

				File.Copy(src,dest);
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Copying file " + src + " to " + dest + " failed: " + ex.Message, "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

	}
}
