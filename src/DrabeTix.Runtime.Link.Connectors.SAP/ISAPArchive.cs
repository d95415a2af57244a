using System;
using System.IO;

using DrabeTix.Runtime.Link.Connectors.SAP;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// Schnittstelle zum SAP-Contentserver.
    /// </summary>
    public interface ISAPArchive
    {
        /// <summary>
        /// SAP-Contentserver: Dokument einstellen.
        /// </summary>
        /// <remarks>
        /// Die angegebene URI muß auf ein HTTP-PUT-Kommando des SAP-Contentservers verweisen.
        /// Der Aufruf muß mindestens einen gültigen SAP-Certificate-Handling-Parameter, das
        /// Activation- und Decativationdatum des Dokumentes, die Repository-GUID und die
        /// Dokumenten-ID enthalten.
        /// </remarks>
        /// <example>
        /// <code>
        /// SAPArchive archive = new SAPArchive();
        /// Uri uri = "..."; // HTTP-PUT-Aufruf für den SAP-Contentserver.
        /// string activationDateAndTime = "20050515131500";
        /// string deactivationDateAndTime = "99991231000000";
        /// // Repository der Dokumente: Informationsmanagement.
        /// string repositoryGUID = "23163A6FAA3D554789CE2AC7E69C67C1";
        /// string documentId = "0815";
        /// string contentType = "application/octet-stream";
        /// using (Stream documentStream = File.OpenRead(@"C:\doc.txt"))
        /// {
        ///     string uri1 =
        ///         string.Format(
        ///             "{0}&xactiv={1}&xdeakti={2}&x_repos={3}&x_docid={4}*{5}",
        ///             uri,
        ///             activationDateAndTime,
        ///             deactivationDateAndTime,
        ///             repositoryGUID,
        ///             documentId,
        ///             contentType);
        ///     try
        ///     {
        ///         archive.CreateDocument(new Uri(uri1), documentStream, contentType);
        ///         
        ///     }
        ///     catch (Exception ex)
        ///     {
        ///         Console.WriteLine("Dokument konnte nicht erstellt werden.\n");
        ///         if (ex.InnerException != null)
        ///         {
        ///             Console.WriteLine(ex.InnerException.Message);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <param name="uri">
        /// URI des SAP-Contentservers mit PUT-Kommando.
        /// </param>
        /// <param name="documentStream">
        /// Dokumentenstrom mit optionaler MIME-Einbettung.
        /// </param>
        /// <param name="contentType">
        /// Typ/Name des Dokumentes.
        /// </param>
        void CreateDocument(Uri uri, Stream documentStream, string contentType);

        /// <summary>
        /// SAP Portal: Sicherheitstoken für den Archivserver holen.<br/>
        /// Im angegebenen Webserver-Ausgabestrom muß ein Sicherheitstoken (SSO2) enthalten sein.
        /// </summary>
        /// <remarks>
        /// Es muß ein gültiger nicht abgelaufener Parameter für das Signieren und Verschlüsseln
        /// von X.509-Zertifikaten angegeben werden.<br/>
        /// Muß kein Zertifikat angegeben werden, darf <c>SigningUrl</c> auskommentiert
        /// sein oder einen <c>null</c>-String enthalten.
        /// </remarks>
        /// <example>
        /// <code>
        /// using System.IO;
        /// using System.Text;
        /// using System.Xml;
        /// using System.Net;
        /// using System.Collections.Specialized;
        /// 
        /// using Microsoft.Web.Services2;
        /// using Microsoft.Web.Services2.Security;
        /// using Microsoft.Web.Services2.Security.Tokens;
        /// 
        /// class GetTicketService : WebClientProtocol // Initialisierung des Webservice.
        /// {
        ///     public GetTicketService() : base()
        ///     {
        ///     }
        ///     public GetTicketService(string url) : base()
        ///     {
        ///         this.Url = url;
        ///     }
        /// }
        /// 
        /// string url = "..." // URL mit dem gelieferten Ticket-Loader (Webservice).
        /// //
        /// // Im folgenden Beispiel muss ein Ticketloader konfiguriert werden, welcher aus dem
        /// // Webservice eine Cookie-Datei erstellt, welche das gewünschte Ticket enthaellt.
        /// //
        /// // Die "Cookie" werden wie folgt übergeben:
        /// // ...+HTTP/1.1 200 OK 	Set-Cookie: MYSAPSSO2="ticket".
        /// //
        /// // Die Cookies sind per Default im Verzeichnis:
        /// // C:\Documents and Settings\LOGON\Cookies
        /// //
        /// // Bei lokaler Nutzung ist es notwendig den Internetnutzer mit dem Login-
        /// // Benutzer gleichzusetzen.
        /// //
        /// // Dies wird wie folgt realisiert (Internetoptionen im Internetexplorer):
        /// // > Extras -> Internetoptionen	  -> Erweitert 
        /// //                                 -> HTTP 1.1 DElegation für Proxyverbindungen einschalten
        /// //                                 -> Windows-Integrierte Sicherheit einschalten
        /// // Oder alternativ durch setzen der Registry-Eintraege (HCKU):
        /// //   Software1.Microsoft1.Windows1.CurrentVersion1.Internet Settings
        /// //   DisableKerberos = 0 (Default), 1 (Standard-NTLM-Delegation off)
        /// //   Software1.Microsoft1.Windows1.CurrentVersion1.Internet Settings  ...\ZoneMap
        /// //   UNCAsIntranet = 1
        /// //
        /// //
        /// // Fuer die Komunikation vom Client zum Tiketloader wird ein
        /// // Security-Zwischenzertifikat gelesen.
        /// //
        /// // Microsoft.Web.Services2.WebServicesClientProtocol.Pipeline.SoapClientMessage.SecurityOut
        /// // Microsoft.Web.Services2.WebServicesClientProtocol.Pipeline.SoapClientMessage.Client.ClientCertificates
        /// // SigningUrl muss angegeben werden.
        /// // 
        /// using (HttpWebClientProtocol ticketLoader = new GetTicketService(url))
        /// {
        ///     Security security = new Security();
        ///     X509SecurityToken securityToken = new X509SecurityToken(
        ///         new X509CertificateStore(
        ///             X509CertificateStore.MyStore, X509CertificateStore.MyStoreName)
        ///         .FindCertificateBySubjectName("Name_des_Edv-Abteilung"));
        /// 
        ///     security.Tokens.Add(securityToken);
        ///     security.Elements.Add(new MessageSignature(securityToken));
        ///     ticketLoader.RequestSoapContext.Security.Elements.Add(
        ///         new EncryptedData(securityToken));
        /// 
        ///     ticketLoader.Headers.Add("X-Authorization", authorization);
        /// 
        ///     Uri uri = ticketLoader.GetWebRequest(ticketLoader.Url).RequestUri;
        ///     SAPArchive archive = new SAPArchive();
        ///     string ticket = archive.GetSSO2Ticket(uri);
        /// }
        /// </code>
        /// </example>
        /// <param name="uri">
        /// URI des SAP-Ticket-Ausstellers.
        /// </param>
        /// <returns>
        /// Wert des Cookie MYSAPSSO2.
        /// </returns>
        string GetSSO2Ticket(Uri uri);

        /// <summary>
        /// SAP-Contentserver: Dokument von SAP-Contentserver abholen.<br/>
        /// HTTP GET-Aufruf <code>.../xarea_cont_req?get&xinstid=</code>.
        /// </summary>
        /// <remarks>
        /// Die angegebene URI muß auf ein HTTP-GET-Kommando des SAP-Contentservers verweisen.
        /// </remarks>
        /// <example>
        /// <code>
        /// SAPArchive archive = new SAPArchive();
        /// Uri uri = "..."; // HTTP-GET-Aufruf für den SAP-Contentserver.
        /// string contentType;
        /// using (Stream documentStream= archive.GetDocument(uri, out contentType))
        /// {
        ///     BinaryReader reader = new BinaryReader(documentStream);
        ///     Console.WriteLine(reader.ReadString());
        /// }
        /// </code>
        /// </example>
        /// <param name="uri">
        /// URI des SAP-Contentservers mit GET-Kommando.
        /// </param>
        /// <param name="contentType">
        /// Erhaltenes MIME-Content-Type des Dokumentes.
        /// </param>
        /// <returns>
        /// Vom Server gefüllter Archiv-Output-Stream.
        /// </returns>
        Stream GetDocument(Uri uri, out string contentType);

        /// <summary>
        /// SAP-Contentserver: Dokumenteninformation vom SAP-Contentserver abholen.<br/>
        /// HTTP GET-Aufruf <c>.../xarea_cont_req?info&xinstid=</c>.
        /// </summary>
        /// <remarks>
        /// Die angegebene URI muß auf ein HTTP-GET-Kommando des SAP-Contentservers verweisen.
        /// </remarks>
        /// <example>
        /// <code>
        /// SAPArchive archive = new SAPArchive();
        /// Uri uri = "..."; // HTTP-GET-Aufruf für den SAP-Contentserver.
        /// SAPArchiveDocumentInfo documentInfo = archive.GetDocumentInfo(uri);
        /// </code>
        /// </example>
        /// <param name="uri">
        /// URI des SAP-Contentservers mit GET-Kommando.
        /// </param>
        /// <returns>
        /// Vom Server gefüllter Dokumenteninfo-Output-Stream.
        /// </returns>
        SAPArchiveDocumentInfo GetDocumentInfo(Uri uri);
    }
}
