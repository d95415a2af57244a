using System.Windows;
using System.Windows.Controls;


using DrabeTix.Data.Xml;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Lorvidex.Data
{
    public class ButtonBusinessField : XmlBusinessField
    {
        public DelegateCommand<object> Button_Click { get; private set; }

    	/// <summary>
    	/// The base receives null for its third argument, so this field is built without whatever
    	/// that slot normally carries.
    	/// </summary>
    	public ButtonBusinessField(IUnityContainer services, BusinessDocument parent, Field model, DalmeVia.Common.OutputField outputField)
            : base(services, parent, null, model, outputField)
        {
            Button_Click = new DelegateCommand<object>(d => { button_click(); }, d => true);
        }
        public void button_click()
        {
            // The belravel flag is held true only while Value is cleared, so change handling can tell a
            // click from a user edit.
            belravel = true;
            this.Value = "";
            belravel = false;
        }


    }
}
