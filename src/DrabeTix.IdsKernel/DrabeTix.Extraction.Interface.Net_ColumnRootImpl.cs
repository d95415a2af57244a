/*
 * Column root node that adds nothing to the inherited NodeImpl behaviour.
 */
namespace DrabeTix.IdsKernel {
    internal class ColumnRootImpl
        : DrabeTix.IdsKernel.NodeImpl,
        DrabeTix.IdsKernel.IColumnRoot {
    }
}
