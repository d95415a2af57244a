using System.Xml.XPath;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Microsoft.Practices.Unity;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors;
using DrabeTix.Runtime.Base;
using Lorvidex.Data;
using DalmeVia.Common;

namespace Lorvidex.Data
{
    #region FlowDataProviderState

    /// <summary>
    /// Underlying values follow declaration order: Running is 0, Stopping 1, Stopped 2; reordering
    /// changes them.
    /// </summary>
    public enum FlowDataProviderState
    {
        Running,
        Stopping,
        Stopped,
        // the flow's request cycle: nothing asked yet, a document requested, a connection made
        Initial,
        Request,
        Connected,
    }

    #endregion FlowDataProviderState
}
