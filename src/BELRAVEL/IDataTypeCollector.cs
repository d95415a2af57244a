/*
 * Extracts values for a page's data types and formats text for a field.
 */
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    public interface IDataTypeCollector {
	string[] GetDataTypeValues(IPage page, BELRAVEL.Data.Xml.Configuration.IDataType[] dataTypes);
	string FormatText(string text, IField field);

    }
}
