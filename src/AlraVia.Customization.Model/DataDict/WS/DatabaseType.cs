namespace AlraVia.Customization.Model.DataDict.WS {
    using System.Xml.Schema;
    using Cafe = AlraVia.Cafe.Model;
    
    /**
     * Supported Databases in Process Director Deployments
     */
    public enum DatabaseType {
        /// <summary>Sql Server</summary> 
        SQLServer, 
        /// <summary>Oracle DBMS</summary> 
        Oracle
    }
} // end-of-namespace
