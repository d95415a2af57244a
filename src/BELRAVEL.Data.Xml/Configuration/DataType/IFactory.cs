/*
 * Factory contract for data types: exposes a Type and a default caption, and creates an IDataType
 * either with no input or from an XmlElement.
 */
using System;
using System.Xml;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	public interface IFactory
	{
		Type Type{get;}

		string DefaultCaption{get;}
	
		IDataType Create();

		IDataType Create(XmlElement element);
	}
}
