using System.Drawing;
using System.Xml.Serialization;

namespace RsoApi
{
	/// <summary>
	/// Base for all field descriptions; the zone is not serialized to XML.
	/// </summary>
	public class RsoFieldDescription
	{
		public const string DefaultCountry = "UNITED_STATES";

		/// <summary>
		/// The country defaults to UNITED_STATES, so it is never empty unless the caller sets it
		/// that way.
		/// </summary>
		private string country = RsoFieldDescription.DefaultCountry;
		private RectangleF zone = RectangleF.Empty;
		private bool coordinatesToOriginalImage = false;
        /// <summary>
        /// This is read-only from outside; only subclasses can turn pooling off.
        /// </summary>
        protected bool useProjectPool = true;


		public string Country
		{
			get
			{
				return country;
			}
			set
			{
				country = value;
			}
		}

		[XmlIgnore]
		public virtual RectangleF Zone
		{
			get
			{
				return zone;
			}
			set
			{
				zone = value;
			}
		}

		/// <summary>
		/// All ResultGeometries and all PointFs in the recognition output, e.g. for eText, are relative to the image segment (zone) that was input
		/// 
		/// By setting this flag to true, coordinates can be transformed back to be linked to the original work item, e.g. to highlight and locate 
		/// the positions of eText bands in the original scanned document
		/// </summary>
		public bool CoordinatesToOriginalImage
		{
			get
			{
				return coordinatesToOriginalImage;
			}
			set
			{
				coordinatesToOriginalImage = value;
			}
		}

        public bool UseProjectPool
        {
            get
            {
                return useProjectPool;
            }
        }
	}
}
