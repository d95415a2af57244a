/*
 * A COM-visible store that gets and sets IConfiguration objects by string Id, with a settable
 * ApplicationName alongside.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BELRAVEL.Core;
using BELRAVEL.Data.Xml.Configuration.DataType;
using BELRAVEL.Data.Xml.Configuration.Format;

namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// Beschreibung der Schnittstelle für ConfigurationRepository
	/// </summary>
	[Guid("AE5442F7-2A08-43fe-8C83-EF4E9ECEFE0D")]
	[ComVisible(true)]
	public interface IConfigurationRepository
	{
		IConfiguration GetConfiguration(string Id);
		void SetConfiguration(string Id, IConfiguration config);
		
		string ApplicationName{get;set;}
	}

}
