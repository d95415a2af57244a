/*
 * Loads the ScanIndexing assembly by name at run time and creates types from it by name. It either
 * shows one configuration form modally or returns a new instance along with its Type. Failures go
 * to the trace and are not rethrown. GetClassInstance then returns null and leaves the ref type
 * parameter unchanged.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nordaza.Scan.App.Scripting;


namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// rewritten 28.01.2005 to use reflection instead calling the methods
	/// to break dependency between indexing and processing.
	/// </summary>
	public class IndexingReflection
	{

		/// <summary>
		/// Drops the directory and extension, so "ScanIndexing.dll" becomes "ScanIndexing", and
		/// loads by assembly name rather than from a file path.
		/// </summary>
		private static Assembly LoadAssembly( string fileName )
		{
			AssemblyName an = new AssemblyName();
			an.Name = Path.GetFileNameWithoutExtension(fileName);
			return Assembly.Load(an);
		}

		public static void InvokeGlobalDepotForm()
		{
			try
			{
				Assembly assem = IndexingReflection.LoadAssembly("ScanIndexing.dll");
				Type form = assem.GetType("Nordaza.Scan.Indexing.FormConfigureGlobalScriptDepot", true);
				object f = Activator.CreateInstance(form);
				Form form2 = f as Form;
				// An instance that is not a Form is logged under the "2.LOGSEV" category instead
				// of being shown.
				if(form2 != null)
					form2.ShowDialog();
				else
					Trace.WriteLine("IndexingReflection.InvokeGlobalDepotForm_NullReferenceError: form variable is null.", "2.LOGSEV");
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		//get the reference of a Type
		public static Object GetClassInstance(string strClassName,ref Type type)
		{
			try
			{
				Assembly assem = IndexingReflection.LoadAssembly("ScanIndexing.dll");
				Type cls = assem.GetType("Nordaza.Scan.Indexing." + strClassName, true);
				object clsInst;
			  // DocumentProxy is built with ScriptType.PreArchive as its constructor argument;
			  // every other class needs a parameterless constructor.
			  if(strClassName == "DocumentProxy" )
        {
          clsInst = Activator.CreateInstance(cls, new object[]{ScriptType.PreArchive});
        }
        else
        {
          clsInst = Activator.CreateInstance(cls);
        }
				// Set only after creation succeeds, so an exception leaves the caller's type
				// untouched.
				type = cls;
				return clsInst;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return null;
			}
		}
	}

}
