/*
 * One unit of data under processing. It exposes its provider, data pool, schema, application type
 * and the extraction result for each Source. It also offers document commands, each paired with a
 * Can flag to check before calling it.
 */
using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using System.Xml;

namespace Lorvidex.Data
{
    public interface IDataContext
    {
        IDataProvider Provider      { get;}
        DataPool DataPool           { get;}
        DataSchema DataSchema       { get;}
        ApplicationType ApplicationType { get;}
        XmlDocument GetExtractionResult(Source source);
        // Data context commands
        bool CanSave { get;}
        bool Save();

        bool CanClose { get;}
        void Close();

        bool CanSaveAs { get;}
        void SaveAs();

        bool CanCancel { get;}
        bool Cancel();

        bool CanReload { get;}
        void Reload();

        bool CanReject { get;}
        bool Reject(string message,int code);
    }
}
