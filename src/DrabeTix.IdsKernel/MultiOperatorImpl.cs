namespace DrabeTix.IdsKernel
{
    /// <summary>
    /// Marker type; it adds no members of its own to OperatorImpl.
    /// </summary>
    internal class MultiOperatorImpl : OperatorImpl, IMultiOperator
    {
    } // class MultiOperatorImpl
} // namespace DrabeTix.IdsKernel
