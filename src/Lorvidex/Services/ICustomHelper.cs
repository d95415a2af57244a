/*
 * Services handed to a custom extension through ICustomExtension.CustomHelper: per-field error
 * state and text, table refresh, field setup lookup and field visibility.
 */
using System;
using DrabeTix.Data.Xml;

namespace Lorvidex.Services
{
    public interface ICustomHelper
    {
        void SetError(IField field, string message);
        void ClearError(IField field);
        bool HasError(IField field);
        string GetErrorText(IField field);
        void RefreshTable(Table table);
        object GetFieldSetup(IField field);
        void SetVisible(IField field, Boolean visible);
    }
}
