/*
 * Extends the wait dialog with a maximum, a current value and an Increment method that returns a
 * bool.
 */
using DrabeTix.Act.Core;
namespace DrabeTix.Act.Engine
{
    public interface IProgressDialog : IWaitDialog
    {
        int Maximum { get; set; }

        bool Increment();

        int Value { get; set; }
    }
}
