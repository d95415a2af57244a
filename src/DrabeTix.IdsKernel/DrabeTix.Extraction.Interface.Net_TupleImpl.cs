/*
 * Tuple node with no members of its own beyond what NodeImpl supplies.
 */
namespace DrabeTix.IdsKernel {
    internal class TupleImpl
        : DrabeTix.IdsKernel.NodeImpl,
        DrabeTix.IdsKernel.ITuple {
    }
}
