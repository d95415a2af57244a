/*
 * Marks a property with a wiring direction, a label and, optionally, the name of a property to
 * overwrite; values are fixed once constructed. A property may carry several of these, and derived
 * properties inherit them.
 */
using System;

namespace DrabeTix.Data.Xml 
{
	[AttributeUsage(AttributeTargets.Property, Inherited=true,AllowMultiple=true)]
	public class WiringAttribute : System.Attribute
	{
		private WiringDirection direction;
        /// <summary>
        /// The label stays empty unless a constructor sets it.
        /// </summary>
        private string label = string.Empty;
		/// <summary>
		/// Null unless the three-argument constructor is used.
		/// </summary>
		private string overWriteProperty;

		public WiringAttribute(WiringDirection direction)
		{
			this.direction = direction;
		}

        public WiringAttribute(WiringDirection direction, string label)
        {
            this.direction = direction;
            this.label = label;
        }

        public WiringAttribute(WiringDirection direction, string label, string overwriteProperty)
        {
            this.direction = direction;
            this.label = label;
            this.overWriteProperty = overwriteProperty;
        }

		public WiringDirection Direction
		{
			get { return direction; }
        }

        public string Label
        {
            get { return label; }
        }

		public string OverwriteProperty
		{
			get { return overWriteProperty; }
		}
	}
}
