/*
 * Console entry point that checks the argument count, constructs an IndexUpdater and, with three
 * arguments, runs a file-based index update or, with four, an SQL Server-based one. The updater's
 * integer result becomes the process exit code, using the codes listed in the usage text.
 */
using System;

namespace DrabeTix.SnapMatch.UpdateIndex
{
    class Program
    {
        // works as cmd-line tool - should be compatible with previous versions
        // but is also able to update an index directly from SQL server
        static int Main(string[] args)
        {
            int returncode = -1;

            // Any other count prints usage and leaves returncode at -1, the code documented for
            // this case.
            if (args.Length != 3 && args.Length != 4)
            {
                Console.WriteLine("Usage1: UpdateSnapMatchIndex.exe <SitemapFilePath> <SnapMatch Module Name> <TextFileToImport>");
                Console.WriteLine("Usage2: UpdateSnapMatchIndex.exe <SitemapFilePath> <SnapMatch Module Name> <SQLServer ADO.NET ConnectionString> <SQLQuery>");
                Console.WriteLine("UpdateSnapMatchIndex.exe received {0} arguments instead of 3 or 4 arguments.", args.Length);
                Console.WriteLine("UpdateIndex Return Values:");
                Console.WriteLine("  0 : success");
                Console.WriteLine(" -1 : invalid number of command line arguments (has to be 3 or 4)");
                Console.WriteLine(" -2 : could not initialize Tracing");
                Console.WriteLine(" -3 : could not read parameters from the specified sitemap module");
                Console.WriteLine(" -4 : could not update the SnapMatch Index");
                Console.WriteLine(" -5 : could not create DataReader");
                Console.WriteLine(" -6 : could not establish connection");
            }
            else
            {
                Engine.IndexUpdater updater;
                // Any exception from the constructor is mapped to -2, which the usage text
                // describes as a tracing initialization failure.
                try
                {
                    updater = new Engine.IndexUpdater();
                }
                catch{ return -2; }


                // With three arguments, args[2] is a text file path; with four, args[2] is a
                // connection string and args[3] a query.
                if (args.Length == 3)
                {
                    returncode = updater.UpdateIndexFromFile(args[0], args[1], args[2]);
                }
                else 
                {                    
                    returncode = updater.UpdateIndexFromSQLServer(args[0], args[1], args[2], args[3]);
                }
            }
            
            // The updater's value is passed through unchanged.
            return returncode;                
        }
    }
}
