/*
 * Holds a document name and the list of field parameters that belong to it. The list starts empty
 * rather than null, but the setter can replace it with any value.
 */
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Interface
{
    public class DocumentParameter
    {
        private string documentName;
        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        private List<FieldParameter> fieldParameters = new List<FieldParameter>();
        public List<FieldParameter> FieldParameters
        {
            get { return fieldParameters; }
            set { fieldParameters = value; }
        }
    }
}
