using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

#pragma warning disable 1591

namespace DalmeVia.Common
{
    /// <summary>
    /// Base type.
    /// </summary>
    [Serializable]
    public class ArchiveDocumentType : ICloneable
    {
        /// <summary>
        /// Name of the type. - Attention this name will always be converted to UpperCase.
        /// </summary>
        private string name = string.Empty;

        public string Name
        {
            // Upper-cased again on read, so the result is upper case even when the field was set
            // without the setter.
            get
            {
                return name.ToUpper();
            }
            // A null value throws here, because ToUpper is called on it.
            set
            {
                this.name = value.ToUpper();
            }
        }

        /// <summary>
        /// Optional SAP company code.
        /// </summary>
        public string CompanyCode { get; set; } = string.Empty;

        /// <summary>
        /// Optional SAP system key.
        /// </summary>
        public string SapSystem { get; set; } = string.Empty;

        /// <summary>
        /// Gets the <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString()
        {
            // Uses the field rather than Name, so the text is whatever was stored; for example
            // "INV (1000/PRD)".
            return string.Format("{0} ({1}/{2})", this.name, this.CompanyCode, this.SapSystem);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Shallow copy; the strings are shared between the copies, but every property is a
            // string, so setting one on the copy leaves the original unchanged.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The GUI proxy for <see cref="ArchiveDocumentType"/>.
    /// </summary>
    public class ArchiveDocumentTypeProxy
    {

        /// <summary>
        /// The wrapped type is not copied, so edits through the proxy change the same instance.
        /// </summary>
        public ArchiveDocumentTypeProxy(ArchiveDocumentType archiveDocumentType)
        {
            this.ArchiveDocumentType = archiveDocumentType;
        }

        /// <summary>
        /// Gets or sets the type of the archive document.
        /// </summary>
        /// <value>The type of the archive document.</value>
        public ArchiveDocumentType ArchiveDocumentType { get; set; }

        /// <summary>
        /// Gets the <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString()
        {
            // Shows only the upper-cased name, without the company code or system; throws if
            // ArchiveDocumentType is null.
            return string.Format("{0}", this.ArchiveDocumentType.Name);
        }
    }
}
