/*
 * One key and value pair; the parameterless constructor and setters let XamlReader rebuild it.
 */
namespace Lorvidex.Services.ConfigurationPersistent
{
	public class Entry
	{
		private object value;

		public Entry() { }

		public Entry(string key, object value)
		{
			this.Key = key;
			this.value = value;
		}

		public string Key { get; set;  }

		public object Value
		{
			set { this.value = value; }
			get { return this.value;  }
		}
	}
}
