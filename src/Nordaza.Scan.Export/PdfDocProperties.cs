/*
 * Holds an application name and writes it into a PixTools image storage as a document string tag
 * with id 5865; the name defaults to a fixed product string.
 */
using System;
using PixTools.PixCore;
using PixTools.PixImaging;

namespace Nordaza.Scan.Export
{
	public class PdfDocProperties
	{
		const int TagOutputApplication = 5865;

		public String Application {
			get;
			set;
		}

		public PdfDocProperties()
		{
            // Product name may not be adjusted according to customization.
            Application = "AlraVia Imaging - Enterprise Scan";
		}

		public void Write(PixImageStorage storage)
		{
			storage.DocTags.SetTag(new TagString((TagId) TagOutputApplication, Application));
		}
	}
}
