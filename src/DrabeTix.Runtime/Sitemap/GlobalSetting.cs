/*
 * Pairs a string key with an arbitrary object value; GlobalSettings keeps these in a list where
 * keys may repeat, so this type enforces nothing about either.
 */
namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für GlobalSetting
	/// </summary>
	public class GlobalSetting
	{
		private string key = null;
		private object value = null;

		public GlobalSetting()
		{
		}

		/// <summary>
		/// Constructors
		/// </summary>
		public GlobalSetting(string key, object value)
		{
			this.key = key;
			this.value = value;
		}

		public string Key
		{
			get 
			{ 
				return this.key; 
			}
			set 
			{ 
				this.key = value; 
			}
		}
		public object Value
		{
			get 
			{ 
				return this.value; 
			}
			set 
			{ 
				this.value = value; 
			}
		}
	}
}
