namespace SAP.Middleware.Connector
{
    public class RfcDestination { }
    public interface IRfcFunction { }
    public interface IRfcTable { }
    public interface IRfcStructure { }
    public interface IRfcElement { }
    public class RfcConfigParameters { }
    public class RfcRepository { }
    public class RfcDestinationManager { }
    public class RfcStructureMetadata { }
    public class RfcElementMetadata { }
    public class RfcTableMetadata { }
    public class RfcFieldMetadata { }
    public enum RfcDataType { }
    public class RfcAbapRuntimeException : System.Exception { }
}
