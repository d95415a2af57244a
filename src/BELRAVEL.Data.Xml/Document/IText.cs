/*
 * IText pairs raw text, made of settable Data and Encoding strings, with ITextMeta, which returns
 * a string value for a given name.
 */
using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{	
	public interface IText
	{
		ITextRaw Raw { get; }
		ITextMeta MetaInformation { get; }
	}

	public interface ITextMeta
	{
		string GetValue(string name);
	}

	public interface ITextRaw
	{
		string Data { get; set; }
		string Encoding { get; set; }
	}
}
