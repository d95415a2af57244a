using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Xml.XPath;

using DrabeTix.Algorithms.MathBase;
using DrabeTix.Diagnostics.Tracing;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Art.Kernel;
using DrabeTix.Art.Repository.Engine;
using DrabeTix.ApplicationEnvironment;


namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// varios helper routines to make access easier. Having more wrapper functions to make work transparent to user.
	/// </summary>
	public static class AlgorithmicHelper
	{
		//image variant used for reading the sample image for DCDs
		public static string imageVariantName = SourceInstance.DefaultVariantName_OcrImage;

		/// <summary>
		/// Only the first source's page is read, using the variant named by imageVariantName. A
		/// document without sources gets 300 x 300.
		/// </summary>
		public static Point DetermineResolution (Document doc)
		{
			Point resolution = new Point (300, 300);
			if (doc.Sources.Count > 0)
			{
				resolution = DetermineResolution ((ImageVariantInstance)doc.Sources[0].PageInstance.Variants [imageVariantName]);
			}
			return resolution;
		}
		public static Point DetermineResolution (ImageVariantInstance imageInst)
		{
			// 300 x 300 is the result when neither the stored values nor the decoded image give a
			// positive resolution on both axes.
			Point resolution = new Point (300, 300);
			if (imageInst.XResolution > 0 && imageInst.YResolution > 0)
			{
				resolution.X = (int)MathFunctions.Round (imageInst.XResolution);
				resolution.Y = (int)MathFunctions.Round (imageInst.YResolution);
			}
			else
			{
				// The image is decoded only when no resolution is stored. A resolution found here
				// is written back to imageInst, so later calls skip the decoding. Any exception
				// leaves the 300 x 300 default.
				try 
				{
					Image image = Image.FromStream (new MemoryStream (imageInst.ReadBytes()));
					if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
					{
						resolution.X = MathFunctions.Round (image.HorizontalResolution);
						resolution.Y = MathFunctions.Round (image.VerticalResolution);
						imageInst.XResolution = image.HorizontalResolution;
						imageInst.YResolution = image.VerticalResolution;
					}
				}
				catch (Exception)
				{
					//unsupported file format, internal parsing error etc.
				}
			}
			return resolution;
		}
		
		/// <summary>
		/// The offset is the typical a minus b shift of the non-table fields that exist by name in
		/// both documents. Adding it to b's zones moves them toward a's, which matches how
		/// GetIntersect shifts its second rectangle.
		/// </summary>
		public static Point DetermineOffset (Document a, Document b)
		{
			List<double> diffsX = new List<double> ();
			List<double> diffsY = new List<double> ();

			foreach (Field f in a.Fields)
			{
				if (!(f is Table)) {
					Field agf = (Field)b.Fields [f.Name];
					if (agf != null) {
						diffsX.Add (f.Zone.X - agf.Zone.X);
						diffsY.Add (f.Zone.Y - agf.Zone.Y);
					}
				}
			}
			int offsX = MathFunctions.Round (DetermineOffset (diffsX));
			int offsY = MathFunctions.Round (DetermineOffset (diffsY));
			return new Point (offsX, offsY);
		}
		
		/// <summary>
		/// Given the lists of the absolute distances between the calculated zones compared to the lists of the old
		/// zones this method returns the offset.
		/// </summary>
		/// <param name="diffs">List of the distances</param>
		/// <returns>offset</returns>
		private static double DetermineOffset (List<double> diffs)
		{
			MedianAverage ma = MathFunctions.ComputeMedianAverage (diffs, 0.2);
			// If the spread of the differences is 5 or more, the fields disagree on the shift, so
			// no offset is applied.
			return ma.Variance < 5 ? ma.Average : 0;
		}

		/// <summary>
		/// Determines the zone of all valid rows in a table.
		/// </summary>
		/// <param name="table">table to be enriched with row zones</param>
		public static void DetermineRowZones (Table table)
		{
			if (table != null)
			{
				foreach (TableRow row in table.Rows)
				{
					DetermineRowZone (row);
				}
			}
		}
		/// <summary>
		/// Determines the zone of a table row by uniting the zones of all valid fields on the same page within the row.
		/// It also performs a check for all valid fields in a row if they are on the same page (in case the engine behind
		/// is using crosspage tables)
		/// If that is the case only fields on the dominating page are considered in uniting the zone.
		/// </summary>
		/// <param name="row">the row to determine the zone for</param>
		public static void DetermineRowZone (TableRow row)
		{ 
			if (row != null)
			{
				//determine page of row
				int pageOfRow = DeterminePageForRow (row);
				foreach (Field field in row.Fields)
				{
					if (IsValidField ((Field)field, true) && ArtDataPoolHelper.GetPageIndex (field) == pageOfRow)
					{
						// Row.Zone is not reset first. Union with an empty rectangle would stretch
						// the zone to the origin, so the first matching field sets it directly.
						// Rows without valid fields keep their zone.
						if (row.Zone.IsEmpty)
						{
							row.Zone = field.Zone;
						}
						else
						{
							row.Zone = Rectangle.Union (row.Zone, field.Zone);
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines the page on which the majority of the fields in this row are located.
		/// </summary>
		/// <param name="row">the row</param>
		/// <returns></returns>
		public static int DeterminePageForRow (TableRow row)
		{
			List<int> pages = new List<int> ();
			foreach (Field field in row.Fields)
			{
				if (IsValidField ((Field)field, true))
				{
					int page = ArtDataPoolHelper.GetPageIndex (field);
					pages.Add (page);
				}
			}

			if (pages.Count == 0)
				return -1;

			// The middle element of the sorted pages is the majority page whenever one page holds
			// more than half the fields. For example, {2,2,3} gives 2. For an even count the upper
			// middle is taken: {1,1,2,2} gives 2.
			pages.Sort ();
			return (pages [pages.Count / 2]);
		}

		/// <summary>
		/// Returns a Boolean value indicating whether the given field is valid.
		/// Having an empty value or a null reference means being an invalid Field.
		/// </summary>
		/// <param name="field">field to be checked</param>       
		/// <param name="onSample">
		/// if set to <c>true</c> the field is checked against the sample document otherwise against a runtime document.
		/// For instance at runtime the value may be empty, which is considered a valid field.
		/// </param>
		/// <returns>
		///     <c>true</c> if valid field; otherwise, <c>false</c>. 
		/// </returns>
		public static bool IsValidField (Field field, bool onSample)
		{
			// Tables are always valid, whatever their zone. Other fields need a zone with positive
			// size, and at runtime also a non-empty value. Null is never valid.
			if (onSample)
			{
				if (field != null && (field is Table || field.Zone.Width > 0 && field.Zone.Height > 0))
					return true;
			}
			else
			{
				if (field != null && (field is Table || (field.Zone.Width > 0 && field.Zone.Height > 0 && field.Value.Length > 0)))
					return true;
			}
			return false;
		}

		public static bool FieldsGeometricEqual (IField a, IField b)
		{
			// 0.8 means the overlap must cover 80% of the smaller zone.
			return FieldsGeometricEqual (a, b, 0.8);
		}
		public static bool FieldsGeometricEqual (IField a, IField b, double minRelOverlap)
		{
			return FieldsGeometricEqual (a, b, minRelOverlap, new Point());
		}
		public static bool FieldsGeometricEqual (IField a, IField b, double minRelOverlap, Point offset)
		{
			// Zones are compared only when b has a value. Otherwise the fields match only if a's
			// value is empty too. a must not be null.
			if (b != null && b.Value != "")
				return AlgorithmicHelper.GeometricEqual (a.Zone, b.Zone, minRelOverlap, offset);
			else
				return a.Value == "";
		}

		public static bool FieldsMisplaced (IField a, IField b)
		{
			return FieldsMisplaced (a, b, new Point());
		}
		public static bool FieldsMisplaced (IField a, IField b, Point offset)
		{
			return AlgorithmicHelper.Misplaced (a.Zone, b.Zone, offset);
		}

		public static Rectangle GetIntersect (IField a, IField b, Point offset)
		{
			return AlgorithmicHelper.GetIntersect (a.Zone, b.Zone, offset);
		}

		public static bool GeometricEqual (Rectangle a, Rectangle b, double minRelOverlap, Point offset)
		{
			return AlgorithmicHelper.DetermineRelativeOverlap (a, b, offset) >= minRelOverlap;
		}		
		public static double DetermineRelativeOverlap (Rectangle a, Rectangle b, Point offset)
		{
			// The overlap is measured against the smaller zone. A 100x100 zone inside a 200x200
			// one gives 10000 / 10000 = 1.0. If either zone has zero area the ratio is NaN, so
			// GeometricEqual returns false.
			return Area (GetIntersect (a, b, offset)) / Math.Min (Area (a), Area (b));
		}

		public static double DetermineWidthDeviation (double aWidth, double bWidth)
		{
			// Widths 90 and 100 give |1 - 0.9| = 0.1.
			return Math.Abs (1 - (aWidth / bWidth));
		}

		public static bool Misplaced (Rectangle a, Rectangle b, Point offset)
		{
			Rectangle overlap = GetIntersect (a, b, offset);
			// Any shared area, however thin, counts as placed. Only zones with no common area
			// after the shift are misplaced.
			return 0 == (overlap.Width * overlap.Height);
		}
		
		public static Rectangle GetIntersect (Rectangle a, Rectangle b, Point offset)
		{

			// Rectangle is a struct, so shifting b here leaves the caller's rectangle unchanged.
			b.Offset (offset);
			Rectangle c = a;
			c.Intersect (b);
			return c;
		}

		public static double Area (this Rectangle rect)
		{
			return rect.Width * rect.Height;
		}
	}
}
