/*
 * Holds one action's designer type, action type, category, display name and image in mutable
 * fields, each read and written through a matching property without checks.
 */
using System;
using System.Drawing;

namespace DrabeTix.Data.Xml.Norm.Design
{
	public class NormActionDescription
	{
		private Type designerType;
		private Type actionType;
		private string name;
		private string category;
		private Image image;

		/// <summary>
		/// Leaves every field null until the properties are set.
		/// </summary>
		public NormActionDescription()
		{
		}

		/// <summary>
		/// Stores each argument as given; category comes before name in this parameter list.
		/// </summary>
		public NormActionDescription(Type designerType, Type actionType, string category, string name, Image image)
		{
			this.designerType = designerType;
			this.actionType = actionType;
			this.category = category;
			this.name = name;
			this.image = image;
		}

		public Type DesignerType
		{
			get { return designerType; }
			set { designerType = value; }
		}

		public Type ActionType
		{
			get { return actionType; }
			set { actionType = value; }
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}
	}
}
