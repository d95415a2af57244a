/*
 * Operator selector node whose behaviour comes wholly from the inherited NodeImpl.
 */
namespace DrabeTix.IdsKernel {
    internal class OperatorSelectorImpl
        : DrabeTix.IdsKernel.NodeImpl,
        DrabeTix.IdsKernel.IOperatorSelector {
    }
}
