/*
 * Named collection of entries, so XAML can write and rebuild the whole settings list.
 */
using System.Collections.ObjectModel;
namespace Lorvidex.Services.ConfigurationPersistent
{
	public class Configuration : ObservableCollection<Entry>
	{
		public Configuration() { }
	}
}
