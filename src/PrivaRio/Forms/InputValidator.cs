/*
 * Abstract validator contract: a validity check and its error message.
 */
namespace AlraVia.Cafe.Forms
{
    public abstract class InputValidator
    {
        public abstract string ErrorMessage { get; }
        public abstract bool IsValid(object obj);

    }
}
