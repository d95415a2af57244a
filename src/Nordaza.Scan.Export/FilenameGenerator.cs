using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;

namespace Nordaza.Scan.Export
{
	// interface to generate file names
	
	public class FilenameGenerator : IFilenameGenerator 
	{
		// directory
		private string m_strDirectory = "";

		// Property Directory
		public string Directory
		{
			set
			{
				m_strDirectory = value;
			}
			get
			{
				// Every FileName override reads Directory, so every generated name throws until a
				// non-empty directory has been set.
				if(m_strDirectory.Length == 0)
				{
					throw new System.InvalidOperationException("Directory is not set.");
				}
				return m_strDirectory;
			}
		}

		// number of file to generate
		private int m_nItemNumber = 0;

		public int ItemNumber
		{
			set
			{
				m_nItemNumber = value;
			}
			get
			{
				return m_nItemNumber;
			}
		}

		// number of document to generate
		private int m_nItemNumber2 = 0;

		public int ItemNumber2
		{
			set
			{
				m_nItemNumber2 = value;
			}
			get
			{
				return m_nItemNumber2;
			}
		}

		// extension to use
		private string m_strExtension = ".pg";
		public string Extension
		{
			set
			{
				m_strExtension = value;
			}
			get
			{
				return m_strExtension;
			}
		}

		// first part of filename
		private string m_strFile = "Page";
		public string File
		{
			set
			{
				m_strFile = value;
			}
			get
			{
				return m_strFile;
			}
		}

		// generate proper file name
		public virtual string FileName
		{
			get
			{
				return Directory + "\\" + "file.pg";
			}
		}
	}

	// interface to generate file names
	
	[ComVisible(true),Guid("FBD0E9F8-5621-31A9-9EA8-AF8E2B227F24")]
	public class GeneratorScanarch : FilenameGenerator
	{

		// generate proper file name
		public override string FileName
		{
			get
			{
				// File and Extension are ignored; the name is always the page counter plus ".pg".
				return Directory + "\\" + ItemNumber.ToString() + ".pg";
			}
		}
	}

	// interface to generate file names
	
	[ComVisible(true),Guid("22A0D359-36E6-3BA8-9360-B8D413DA67E5")]
	public class GeneratorPageExport : FilenameGenerator
	{

		public GeneratorPageExport()
		{
			File = "Page";
		}

		// generate proper file name
		public override string FileName
		{
			get
			{
				// The counter is zero-padded to eight digits, so names sort in page order;
				// ItemNumber 42 gives "Page00000042" plus Extension, e.g. "Page00000042.pg".
				return Directory + "\\" + File + ItemNumber.ToString("00000000") + Extension;
			}
		}
	}

	// interface to generate file names
	
	[ComVisible(true),Guid("D5242324-19DE-420b-88E1-1C415F6B96CB")]
	public class GeneratorSendDocMP : FilenameGenerator
	{
		public GeneratorSendDocMP()
		{
			File = "Doc";
		}

		// generate proper file name
		public override string FileName
		{
			get
			{
				// Only the document counter is used, e.g. ItemNumber2 4 gives "Doc4.pg".
				return Directory + "\\" + File + ItemNumber2.ToString() + Extension;
			}
		}
	}


	// interface to generate file names
	
	[ComVisible(true),Guid("903304FD-128A-4f28-A094-CA3DDFC43202")]
	public class GeneratorSendDoc : FilenameGenerator
	{
		public GeneratorSendDoc()
		{
			File = "Page";
		}

		// generate proper file name
		public override string FileName
		{
			get
			{
				// Document counter first, then page counter; ItemNumber2 3 and ItemNumber 7 give
				// "Page3_7.pg" with the default extension.
				return Directory + "\\" + File + ItemNumber2.ToString() + "_" + ItemNumber.ToString() + Extension;
			}
		}
	}

	// interface to generate file names
	
	[ComVisible(true),Guid("e91433a2-994b-43c9-9fe0-f711ae971277")]
	public class GeneratorFSSaveDoc : FilenameGenerator
	{
		public GeneratorFSSaveDoc()
		{
		}

		// generate proper file name
		public override string FileName
		{
			get
			{
			// ChangeExtension replaces any extension already in File, so File "scan.tif" with
			// Extension ".pdf" gives "scan.pdf" in Directory.
			return Path.ChangeExtension(Path.Combine(Directory, File), Extension);
			}
		}
	}

	// interface to generate file names
	
	[ComVisible(true),Guid("F0E5A3C5-763C-4d59-B059-D05525143758")]
	public class GeneratorSaveDoc : FilenameGenerator
	{
		public GeneratorSaveDoc()
		{
			File = "dokfax";
			// If the key or value cannot be read, the exception is swallowed and File keeps
			// "dokfax".
			try
			{
				RegistryKey rk = 
					Registry.CurrentUser.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\Scan\iXSc2SAP");
				File = rk.GetValue("Single Page Format").ToString();
				rk.Close();
			}
			catch
			{
			}
		}

		// generate proper file name
		public override string FileName
		{
			get
			{
				// Extension is never appended; the name from the settings is used exactly as
				// stored.
				return Directory + "\\" + File;
			}
		}
	}
}
