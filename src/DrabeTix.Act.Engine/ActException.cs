using System;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// An error of the classification engine: a repository, index or configuration fault.
    /// </summary>
    public class ActException : Exception
    {
        public ActException(string message)
            : base(message)
        {
        }

        public ActException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// An error whose message is shown to the user as it is.
    /// </summary>
    public class MessageBoxException : ActException
    {
        public MessageBoxException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A write to a repository that is set read-only.
    /// </summary>
    public class RepositoryIsReadOnlyException : ActException
    {
        public RepositoryIsReadOnlyException()
            : base("The repository is read-only.")
        {
        }
    }

    /// <summary>
    /// A transformation before the classifier is trained or loaded.
    /// </summary>
    public class ClassifierNotInitializedException : ActException
    {
        public ClassifierNotInitializedException()
            : base("The classifier is not initialized.")
        {
        }
    }
}
