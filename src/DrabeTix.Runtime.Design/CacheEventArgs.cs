using System;
using System.Linq;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A node of a result that the data viewer selected or opened a menu for: the node, the image it
	/// was read from and its zone on that image ("X Y Width Height", empty where it has none).
	/// </summary>
	public class CacheEventArgs : EventArgs
	{
		private readonly DataNode field;

		public CacheEventArgs(DataNode field)
		{
			this.field = field;
		}

		public DataNode Field
		{
			get { return this.field; }
		}

		/// <summary>An image node is its own image; a field gives the first image of its sources.</summary>
		public IImageSource ImageSource
		{
			get
			{
				if (this.field is IImageSource)
					return (IImageSource)this.field;
				IField f = this.field as IField;
				if (f == null)
					return null;
				return f.Sources.OfType<IImageSource>().FirstOrDefault();
			}
		}

		public string Zone
		{
			get
			{
				if (this.field == null)
					return string.Empty;
				IDataNode zoneNode = this.field.SelectSingleNode("./zone");
				return zoneNode == null || zoneNode.Text == null ? string.Empty : zoneNode.Text;
			}
		}
	}
}
