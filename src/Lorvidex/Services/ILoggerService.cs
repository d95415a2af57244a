/*
 * Logging facade with Debug, Info, Warning and Exception overloads. Each takes a message, an
 * Exception or both, with or without a Priority.
 */
using System;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;

namespace Lorvidex.Services
{
    public interface ILoggerService
    {
        void Debug(string message);
        void Debug(string message, Priority priority);
        void Info(string message, Priority priority);
        void Info(string message);
        void Warning(string message, Priority priority);
        void Warning(string message);
        void Exception(string message, Priority priority);
        void Exception(string message);
        void Exception(Exception e, Priority priority);
        void Exception(Exception e);
        void Exception(string message, Exception e, Priority priority);
        void Exception(string message, Exception e);
        /// <summary>
        /// Log takes the Category and Priority types from the Composite logging namespace directly.
        /// </summary>
        void Log(string message, Category category, Priority priority);
    }
}
