using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace DrabeTix.SnapMatch.Core
{
    public class UnicodeBlock
    {
        private char start;
        private char end;
        private string name;

        static UnicodeBlock[] blocks;

        public UnicodeBlock(char start, char end, string name)
        {
            this.start = start;
            this.end = end;
            this.name = name;
        }

        public char Start
        {
            get { return this.start; }
            set { this.start = value; }
        }

        public char End
        {
            get { return this.end; }
            set { this.end = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Returns the block name from the resource table, or null when no block contains the
        /// character.
        /// </summary>
        public static string GetUniCodeBlock(char ch)
        {
            UnicodeBlock block = GetBlock(ch);
            if (block != null)
            {
                return block.Name;
            }
            return null;
        }

        private static UnicodeBlock GetBlock(char ch)
        {
			// The table is loaded lazily. Concurrent first calls may read it more than once; only
			// the first result is kept.
			if (blocks == null)
                {
                    ReadBlocks();
                }
            
			foreach (UnicodeBlock ubs in blocks)
            {
                if (ch >= ubs.Start && ch <= ubs.End)
                {
                    return ubs;
                }
            }
            return null;
        }

        private static void ReadBlocks()
        {
            // Create a list to hold the lines that are read from the text file.
            string[] lines = null;

			// The resource name is built from the calling assembly's name, so the lookup depends
			// on which assembly calls in.
			System.Reflection.Assembly assembly = Assembly.GetCallingAssembly();
			string stream = assembly.GetName().Name + ".Resources.blocks.txt";

            // Open the file and read in the lines.
            using (Stream dataStream = assembly.GetManifestResourceStream(stream))
            {
				using (var reader = new StreamReader(dataStream))
				{
					// Create a list to hold the lines that are read from the text file.
					List<string> ls = new List<string>();

					while (true)
					{
						// Read a line in the file, and exit the loop if there are no more lines in the file.
						string line = reader.ReadLine();
						if (line == null)
							break;

						// Add the line to the list.
						ls.Add(line);
					}
					lines = ls.ToArray();
				}
			}

            // Create the array to hold the Unicode blocks, leave 2 lines out
            // because the first two lines are the header
            UnicodeBlock[] bl = new UnicodeBlock[lines.Length - 2];

            // Put each line in the text file into an array, except for the first two
            // lines, which contain the header form the text file	
            for (int i = 2; i < lines.Length; i++)
            {
                string[] values = lines[i].Split((char)'\t');
                // Columns 0 and 1 hold the start and end code points, column 6 the block name;
                // every line needs at least 7 tab-separated fields.
                bl[i - 2] = new UnicodeBlock(GetCharacterValue(values[0]), GetCharacterValue(values[1]), values[6]);
            }

			if( blocks == null )
			{
				blocks = bl;
			}
		}

        private static char GetCharacterValue(string value)
        {
            // Drops a two-character prefix before the hex digits; values above 0xFFFF do not fit
            // in a char.
            return (char)int.Parse(value.Substring(2), NumberStyles.HexNumber);
        }
    }
}
