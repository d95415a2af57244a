/*
 * Holds shared XML names: the name of the id attribute, an empty wrapper document and the name of
 * its root element.
 */
namespace AlraVia.Customization.Model.Project.WS
{
	public class DCCommonXmlNames
	{
        public class ResourceFile
        {
            public const string IdentifierAttributeName= "id";
            public const string WrapperXmlDoc = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <resourceDocument></resourceDocument>";
            public const string RootNode = "resourceDocument";
        }



	}
}
