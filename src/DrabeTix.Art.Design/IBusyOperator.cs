/*
 * Exposes whether an implementer is currently busy.
 */
namespace DrabeTix.Art.Design
{
    internal interface IBusyOperator
    {
        bool IsBusy { get; }
    }
}
