/*
 * Tuple root node that declares no members and relies entirely on NodeImpl.
 */
namespace DrabeTix.IdsKernel {
    internal class TupleRootImpl
        : DrabeTix.IdsKernel.NodeImpl,
        DrabeTix.IdsKernel.ITupleRoot {
    }
}
