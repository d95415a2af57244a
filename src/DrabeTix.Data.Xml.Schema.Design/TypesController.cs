using System.Drawing;

namespace DrabeTix.Data.Xml.Schema.Design
{
	/// <summary>
	/// The "Types" node that the schema controller shows before the document model when ShowTypes
	/// is set; its children are the controllers of the editable types.
	/// </summary>
	public class TypesController : BaseController
	{
		public TypesController(IMainController mainController)
			: base(mainController)
		{
			this.name = "Types";
		}

		public override Icon Icon
		{
			get
			{
				if (icon == null)
					icon = Resources.Locale.TypesIcon;
				return icon;
			}
		}

		public override object GetBitmap()
		{
			return Resources.Locale.elements1Bitmap;
		}
	}
}
