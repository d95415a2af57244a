using System;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// Dokumenteninformation des SAP-Contentservers.
    /// </summary>
    public class SAPArchiveDocumentInfo
    {
        /// <summary>
        /// MIME-Type.
        /// </summary>
        public string ContentType;
        /// <summary>
        /// MIME-Boundary.
        /// </summary>
        public string Boundary;
        /// <summary>
        /// Dokumentenlänge ohne Umhüllung in Bytes.
        /// </summary>
        public int ContentLength;
        /// <summary>
        /// Gesamtlänge des Dokumentes in Bytes.
        /// </summary>
        public int XContentLength;
        /// <summary>
        /// Erstelldatum und -zeit des Dokumentes im SAP-Contentserver.
        /// </summary>
        public DateTime XDateTimeC;
        /// <summary>
        /// Änderungsdatum und -zeit des Dokumentes im SAP-Contentserver.
        /// </summary>
        public DateTime XDateTimeM;
        /// <summary>
        /// Anzahl der Dokumentenkomponenten.
        /// </summary>
        public int XNumberComps;
        /// <summary>
        /// Repository-GUID.
        /// </summary>
        public string XContentRep;
        /// <summary>
        /// Dokument-ID.
        /// </summary>
        public string XDocId;
        /// <summary>
        /// Dokument-Status
        /// </summary>
        public string XDocStatus;
        /// <summary>
        /// Versionsnummer des Dokumentes im SAP-Contentserver.
        /// </summary>
        public string XPVersion;
    }
}
