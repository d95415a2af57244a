/*
 * Exception types that carry a message and an inner exception; the services throw
 * DataIntegrityException when expected rows cannot be saved or found.
 */
using System;

namespace CaptureEngines.IEE.DirectStorage
{
    public class DirectStorageException : Exception
    {
        public DirectStorageException()
        {
        }
        public DirectStorageException(string txt, Exception ex) : base(txt, ex)
        {
        }
    }
    public class DataIntegrityException : Exception
    {
        public DataIntegrityException()
        {
        }
        public DataIntegrityException(string txt, Exception ex) : base(txt, ex)
        {
        }
    }
}
