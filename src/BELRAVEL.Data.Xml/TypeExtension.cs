/*
 * An object extension that shows a message box naming the site type on startup and termination,
 * and reports that type name while it holds a site.
 */
using BELRAVEL;
using System.Windows.Forms;

namespace BELRAVEL
{
	public class TypeExtension : IObjectExtension, IObjectExtensionInitialize, IObjectExtensionTerminate
	{
		IExtensionSite site;

		void IObjectExtensionInitialize.StartUp(IExtensionSite site)
		{
			MessageBox.Show("StartUp: " + site.GetType().FullName);
			this.site = site;
		}

		void IObjectExtensionTerminate.Terminate(IExtensionSite site)
		{
			MessageBox.Show("Terminate: " + site.GetType().FullName);
			this.site = null;
		}

		public string Name
		{
			get { return site.GetType().FullName; }
		}

	}
}
