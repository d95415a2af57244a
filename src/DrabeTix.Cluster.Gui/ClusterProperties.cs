/*
 * Mirrors three remote collections of a load manager (cluster nodes, operations and trace history)
 * into local proxies. The references to the remote collections are fetched from the load manager
 * on the first Refresh and cached. Each later Refresh asks every proxy to pull changes from its
 * cached source. Any failure drops the cached references, so the next Refresh fetches them again.
 */
using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster;
public class ClusterProperties
{
    private IApplication loadManager;
    private RemoteCollectionProxy<OperationProperties> operations;
    private RemoteCollectionProxy<ClusterNodeProperties> clusterNodes;
    private RemoteCollectionProxy<TraceMessage> history;
    private ClusterNodePropertiesCollection clusterNodeCollection;
    private OperationPropertiesCollection operationPropertiesCollection;
    private LogMessageCollection historyCollection;

    /// <summary>
    /// Each proxy starts empty with its own local list, and nothing is read from the load manager
    /// until Refresh is called.
    /// </summary>
    public ClusterProperties(IApplication loadManager)
    {
        this.loadManager = loadManager;
        this.clusterNodes = new RemoteCollectionProxy<ClusterNodeProperties>();
        this.operations = new RemoteCollectionProxy<OperationProperties>();
        this.history = new RemoteCollectionProxy<TraceMessage>();
    }
    public IApplication LoadManager
    {
        get
        {
            return this.loadManager;
        }
        set
        {
            this.loadManager = value;
        }
    }
    public RemoteCollectionProxy<OperationProperties> Operations
    {
        get
        {
            return this.operations;
        }
        set
        {
            this.operations = value;
        }
    }
    public RemoteCollectionProxy<ClusterNodeProperties> ClusterNodes
    {
        get
        {
            return this.clusterNodes;
        }
        set
        {
            this.clusterNodes = value;
        }
    }
    public RemoteCollectionProxy<TraceMessage> History
    {
        get
        {
            return this.history;
        }
        set
        {
            this.history = value;
        }
    }
    /// <summary>
    /// Refreshes nodes, then operations, then history, and an exception part way through skips the
    /// remaining ones for this call. With failOnError false the proxies return false instead of
    /// throwing, so in that mode this catch only sees errors from fetching the references or from
    /// the proxies' event handlers, and it swallows them.
    /// </summary>
    public virtual void Refresh(bool merge, bool failOnError)
    {
        try
        {
            if (this.clusterNodeCollection == null)
                this.clusterNodeCollection = this.loadManager.ClusterNodesProperties;

            if (this.operationPropertiesCollection == null)
                this.operationPropertiesCollection = this.loadManager.OperationsProperties;


            if (this.historyCollection == null)
                this.historyCollection = this.loadManager.History;

            this.clusterNodes.Refresh(clusterNodeCollection, merge, failOnError);
            this.operations.Refresh(operationPropertiesCollection, merge, failOnError);
            this.history.Refresh(historyCollection, merge, failOnError);
        }
        catch
        {
            // All three are cleared together so the next Refresh looks each of them up on the load
            // manager again.
            this.clusterNodeCollection = null;
            this.operationPropertiesCollection = null;
            this.historyCollection = null;
            if (failOnError)
                throw;
        }
    }
}
