/*
 * Keeps named settings in memory as a flat list of key and value entries and persists them as XAML
 * in a file under the user's application data folder. SetValue replaces any entry with the same
 * key. GetValue does a linear search, and its failures are logged and turned into the default
 * value. Load replaces the whole list from disk, and Save writes it back. Save and Load resolve
 * the logger from the container only when an error occurs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System.Xml;

using Lorvidex.Services.ConfigurationPersistent;

namespace Lorvidex.Services
{
	public class ApplicationConfiguration
	{
		private IUnityContainer services;

		private Configuration entries = new Configuration();

		public ApplicationConfiguration(IUnityContainer services)
		{
			this.services = services;
		}

		public T GetValue<T>(string key)
		{
			return this.GetValue<T>(key, default(T));
		}
		/// <summary>
		/// A null or empty key returns the default. Otherwise the first entry with an equal key is
		/// cast to T. An int stored as 5 and read as long fails to unbox, and the
		/// InvalidCastException is logged as a warning and the default is returned.
		/// </summary>
		public T GetValue<T>(string key, T defaultValue)
		{
			try
			{
				if (string.IsNullOrEmpty(key))
				{
					return defaultValue;
				}

				foreach (Entry entry in entries)
				{
					if (key.Equals(entry.Key))
					{
						return (T)entry.Value;
					}
				}
			}
			catch (Exception exc)
			{
				var logger = this.services.Resolve<ILoggerFacade>();
				logger.Log(string.Format("ApplicationConfiguration::GetValue: {0}", exc.Message), Category.Warn, Priority.Medium);
			}
			return defaultValue;
		}

		public void SetValue(string key, object value)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("key");
			}

			// Removing the old entry and appending a new one keeps keys unique, but moves an
			// updated key to the end of the list.
			Entry entryToDelete = null;
			foreach (Entry entry in entries)
			{
				if (key.Equals(entry.Key))
				{
					entryToDelete = entry;
					break;
				}
			}

			if (entryToDelete != null)
			{
				entries.Remove(entryToDelete);
			}

			entries.Add(new Entry(key, value));
		}

		public void Save()
		{
			try
			{
				XmlWriterSettings xmlSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
				using (XmlWriter xmlWriter = XmlWriter.Create(this.Path, xmlSettings))
				{
					// Writes the values through XamlWriter, so each stored value must be something
					// XAML can serialize and later read back.
					XamlWriter.Save(this.entries, xmlWriter);
					xmlWriter.Flush();
				}
			}
			catch (Exception exc)
			{
				var logger = this.services.Resolve<ILoggerFacade>();
				logger.Log(string.Format("ApplicationConfiguration::Save: {0}", exc.Message), Category.Warn, Priority.Medium);
			}
		}

		public void Load()
		{
			if (this.ExistConfiguration)
			{
				using (XmlTextReader xmlReader = new XmlTextReader(this.Path))
				{
					try
					{
						// Replaces the list only when parsing succeeds; on failure the earlier
						// entries stay in memory. With no file, nothing changes.
						this.entries = (Configuration)XamlReader.Load(xmlReader);
					}
					catch (Exception exc)
					{
						var logger = this.services.Resolve<ILoggerFacade>();
						logger.Log(string.Format("ApplicationConfiguration::Load: {0}", exc.Message), Category.Warn, Priority.Medium);
					}
				}
			}
		}

		public string Path
		{
			get { return System.IO.Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "ApplicationConfiguration.config"); }
		}
		public bool ExistConfiguration
		{
			get { return File.Exists(this.Path); }
		}
	}
}
