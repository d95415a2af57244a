/*
 * Same factory shape as the data-type factory, but both Create overloads return an IFormat.
 */
using System;
using System.Xml;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	using XmlElement = System.Xml.XmlElement;
	public interface IFactory
	{
		Type Type{get;}

		string DefaultCaption{get;}
	
		IFormat Create();

		IFormat Create(XmlElement element);
	}
}
