/*
 * Declares two serializable engine exceptions, one for license failures and one for inverted-index
 * failures, both derived from DsArtEngineException. Each offers the three usual constructors: no
 * arguments, a message only, or a message plus an inner exception. The message and inner exception
 * are handed unchanged to the base type, and neither class adds members of its own.
 */
using System;
using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design;


namespace DrabeTix.Art.Engine
{
    #region DsArtEngine Exceptions
    [Serializable]
    public class DsArtEngineInvalidLicenseException : DsArtEngineException
    {
        public DsArtEngineInvalidLicenseException()
        {
        }

        public DsArtEngineInvalidLicenseException(string message)
            : base(message)
        {
        }

        public DsArtEngineInvalidLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    [Serializable]
    public class DsArtEngineInvalidInvertedIndexException : DsArtEngineException
    {
        public DsArtEngineInvalidInvertedIndexException()
        {
        }

        public DsArtEngineInvalidInvertedIndexException(string message)
            : base(message)
        {
        }

        public DsArtEngineInvalidInvertedIndexException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    #endregion
}
