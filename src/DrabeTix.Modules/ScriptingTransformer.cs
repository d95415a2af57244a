using System;
using System.ComponentModel;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.ScriptingHost;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml;

using DalmeVia.Common;

using System.Xml;

namespace DrabeTix.Modules
{
	#region settings
	/// <summary>
	/// Settings for the scripting transformer
	/// </summary>
	public class ScriptingTransformerSettings : INotifyPropertyChanged
	{
		#region public fields implementing the properties
		/// <summary>
		/// implementing property <see cref="ScriptName" />
		/// </summary>
		private string scriptName = "";
		/// <summary>
		/// Name of the script that should be used for transformation
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// When the value is set to string.empty
		/// </exception>
		public string ScriptName
		{
			get
			{
				return scriptName;
			}
			set
			{
				// Assigning the current value again neither validates nor raises PropertyChanged.
				// An empty name is rejected, and the stored name stays unchanged.
				if (value != scriptName)
				{
					if (value == string.Empty)
					{
						throw new ArgumentNullException("ScriptName");
					}

					scriptName = value;
					NotifyPropertyChanged("ScriptName");
				}
			}
		}
		#endregion public fields implementing the properties

		#region INotifyPropertyChanged members

		/// <summary>
		/// Event that is raised when the values of the properties change
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notify the PropertyChanged that a property has changed its value
		/// </summary>
		/// <param name="info">property name</param>
		private void NotifyPropertyChanged(String info)
		{
			// With no subscribers, nothing is raised.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
		#endregion
	}
	#endregion settings



	/// <summary>
	/// A transformer that executes a project script on the data
	/// </summary>
	[ComponentSettings(typeof(ScriptingTransformerSettings))]
	[ComponentDescription("Scripting", "Transformer", "Scripting in .net", "Northwind Labs")]
	public class ScriptingTransformer : BaseTransformer, IConfigurable2<ScriptingTransformerSettings>, IDisposable
	{
		/// <summary>
		/// the tracer used for logging
		/// </summary>
		private ITrace tr;

		/// <summary>
		/// Typed reference on the settings in the base class
		/// </summary>
		private ScriptingTransformerSettings settings;

		/// <summary>
		/// the scripting host used for performing the script
		/// </summary>
		private ScriptHost host;

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptingTransformer()
		{
			tr = TraceManager.GetTracer(this.GetType());
		}

		/// <summary>
		/// Method implementing <see cref="IConfigurable2{TSettings}.Configure" />
		/// </summary>
		/// <param name="settings">the settings of the transformer</param>
		public void Configure(ScriptingTransformerSettings settings)
		{
			this.settings = settings;

			// Remember whether the project manager existed before this call, so that only an
			// instance created here is closed again below and one opened elsewhere stays open.
			bool projectManagerWasInstatiated = ProjectManager.IsInstantiated;
			ProjectDescriptor prj = ProjectManager.Instance.GetProjectDescriptor(processor.Sitemap);
			string name = prj.Name;
			tr.WriteFine("Get project descriptor " + name);

			// When no script has this name, no host is created, and every later transform call
			// throws instead of running.
			Script script = prj.Project.ScriptingManager.GetScript(settings.ScriptName);
			if (script != null)
			{
				tr.WriteFine("Script: " + script.Code);
				tr.WriteFine("Create script host");
				this.host = new ScriptHost(script);
			}
			else
			{
				tr.WriteWarning("No script available");
			}		
			// The host keeps the script object, so closing the manager here does not affect later
			// runs.
			if (!projectManagerWasInstatiated)
			{
				ProjectManager.Instance.Close();
			}
		}

		/// <summary>
		/// Method implementing <see cref="M:ITransformer.transform" />. Executes the configured script
		/// on the data.
		/// </summary>
		/// <param name="data">inital content</param>
		/// <param name="parameters">transformation parameters</param>
		/// <returns>transformed content</returns>
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool dataPool = new DataPool(data);

			// The host is null when Configure found no script for the configured name.
			if (host == null)
			{
				throw new Exception("No script defined for " + settings.ScriptName);
			}

			tr.WriteFine("Execute script: " + settings.ScriptName);
			host.Execute(dataPool, false, settings.ScriptName);
			tr.WriteFine("Script: " + host.Script.Code + " executed.");

			// The input document object itself is returned, not a new document.
			return data;
		}

		#region IDisposable Members
		/// <summary>
		/// Does the actual work of disposing the object when the object is being
		/// disposed as a result of a call to Dispose.
		/// </summary>
		public void Dispose()
		{
		}
		#endregion IDisposable Members
	}
}
