/*
 * Declares the calls for registering field and row rectangles, passing space-separated key=value
 * hint strings, and getting back flat lists of assigned names; the fixed Guid gives the interface
 * a stable COM identity.
 */
using System;
using System.Runtime.InteropServices;

namespace BrariVio
{
    [Guid("6FFEE719-1449-4fd7-BB7C-217A40668353")]
    public interface ILineOps
	{
        void setDebugHints(string DebugHints);

        void add
            (
                string FieldName, 
                int x, 
                int y, 
                int w, 
                int h
            );

        void addRow
            (
                string RowName, 
                string FieldName, 
                int x, 
                int y, 
                int w, 
                int h
            );

        void addField
            (
                string Path,
                string FieldName,
                int x, 
                int y, 
                int w, 
                int h
            );

        /// <summary>
        /// Returns a flat list of names read in pairs, such as a row name followed by the name of
        /// the field placed in that row.
        /// </summary>
        string[] assignFieldsToRows
            (
                string AssignHints
            );
		string[] assignTableToTable
			(
				string Path,
				string AssignHints
			);
	}
}
