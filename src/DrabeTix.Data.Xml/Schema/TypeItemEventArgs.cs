/*
 * Handler signature ClassTree uses to follow a type item's class changes.
 */
namespace DrabeTix.Data.Xml.Schema
{
	public delegate void ClassEventHandler(object sender, ClassEventArgs e);
}///DrabeTix.Data.Xml.Schema
