namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The calls of the folder browser and the tree enumerator on a node that they hold as its
    /// object info (Item.Node): its children, and a new object inside it.
    /// </summary>
    public static class LapiSessionHelper
    {
        public static ILapiObjectInfo[] ListObjects(ILapiSession session, ILapiObjectInfo node)
        {
            return session.ListObjects(node.volumeId, node.nodeId);
        }

        public static ILapiObjectInfo CreateObject(ILapiSession session, ILapiObjectInfo parent, EObjectType type, string name, out bool alreadyCreated)
        {
            return session.CreateObject(parent.volumeId, parent.nodeId, type, name, out alreadyCreated);
        }
    }
}
