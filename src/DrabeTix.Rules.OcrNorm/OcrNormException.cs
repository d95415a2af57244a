/*
 * Exception NormBase.Norm throws with the rule's message when a rule reports a negative status;
 * OcrNormAction catches it to fall back to its error message. The protected constructor supports
 * serialization.
 */
using System;

namespace DrabeTix.Rules.OcrNorm
{
    [Serializable]
    public class OcrNormException : Exception
    {
        public OcrNormException() { }
        public OcrNormException(string message) : base(message) { }
        public OcrNormException(string message, Exception inner) : base(message, inner) { }
        protected OcrNormException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
