/*
 * Abstract WinForms base for strategy settings panels; its virtual Project property ignores
 * assignments and returns null.
 */
using System.Windows.Forms;

namespace DalmeVia.Common
{
	public abstract class BaseStrategySettingsControl : UserControl
	{
		protected BaseStrategySettingsControl()
		{
		}
		public virtual ProjectDescriptor Project
		{
			set { }
			get { return null; }
		}
	}
}
