/*
 * Process-wide factory reached through getInstance, which creates the one instance on first call.
 * Each Create call returns a new object. A configurator is built from a context, so the context
 * from CreateCustomizationContext is created first and then passed on.
 */
using AlraVia.Customization.Model;
using AlraVia.Customization.Services;
using AlraVia.Customization.Services.Adc;

namespace AlraVia.Customization.Lib.Services
{

	public class CustomizationServiceFactory
	{

		private static CustomizationServiceFactory theInstance;

		// --------------------------------------------------------------------
		private CustomizationServiceFactory()
		{
		}

		// --------------------------------------------------------------------
		public static CustomizationServiceFactory getInstance()
		{
			// Lazy creation: later calls return the instance stored in the static field.
			if (theInstance == null)
			{
				theInstance = new CustomizationServiceFactory();
			}
			return theInstance;
		}

		// --------------------------------------------------------------------
		public ICustomizationContextInternal CreateCustomizationContext(ICustomizationModel customizationModel)
		{
			return new CustomizationContextInternal(customizationModel);
		}
		
		// --------------------------------------------------------------------
		public ICustomizationConfiguratorInternal CreateCustomizationConfigurator(ICustomizationContextInternal customizationContext)
		{
			return new CustomizationConfiguratorInternal(customizationContext);
		}

	}
	
}
