/*
 * Declares default value, enabled, not-null and hidden field settings.
 */
namespace DalmeVia.Common
{
	public interface ICommonProperties
	{
        string DefaultValue { get; set; }

        bool Enabled { get; set; }

        bool NotNull { get; set; }

        bool Hidden { get; set; }        
	}
}
