namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// The outcome of a normalization: the value, and whether it succeeded; a failed result keeps
    /// the input value and carries the message that tells why.
    /// </summary>
    public class NormResult
    {
        private string value;
        private string message;
        private bool succeeded;

        public NormResult(string value)
        {
            this.value = value;
            this.succeeded = true;
        }

        public NormResult(string value, string message)
        {
            this.value = value;
            this.message = message;
            this.succeeded = false;
        }

        public string Value { get { return value; } }

        public bool Succeeded { get { return succeeded; } }

        public string Message { get { return message; } set { message = value; } }
    }
}
