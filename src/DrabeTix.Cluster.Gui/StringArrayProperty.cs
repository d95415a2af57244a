/*
 * A list of strings built from an array that converts implicitly back to a new string array and
 * prints its items joined by commas with no spaces, such as "a,b".
 */
using System.Collections.Generic;

namespace DrabeTix.Cluster.Gui
{
    public class StringArrayProperty : List<string>
    {
       
        public StringArrayProperty(string [] arr)
        {
            foreach (string str in arr)
            {
                this.Add(str);
            }
        }

        public static implicit operator string[](StringArrayProperty obj)
        {
            return obj.ToArray();
        }

        public override string ToString()
        {
            string result = string.Empty;

            foreach (string str in this)
            {
                // A comma is added only after non-empty text has built up, so leading empty items
                // add nothing: {"", "a"} prints "a".
                if (result != string.Empty)
                {
                    result += ",";
                }
                result += str;
            }
            return result;
        }
    }
}
