/*
 * Holds a document's class name, document name and active flag as plain get/set properties, with
 * no validation and no change notification.
 */
namespace DrabeTix.Act.Engine
{
    public class DocumentData
    {
        private string className;
        private string documentName;
        private bool active;

        public DocumentData()
        {
            // The parameterless constructor starts both names as empty strings rather than null,
            // so readers get "" until a value is set.
            className = documentName = "";
            active = false;
        }

        public DocumentData(string className, string documentName, bool active)
        {
            this.className = className;
            this.documentName = documentName;
            this.active = active;
        }

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
    }

}
