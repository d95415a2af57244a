using System;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using IXRARIX.Base;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// Aufruf des SAP-Contentservers.<br/>
    /// Zugriffe auf den SAP-Contentserver werden über MIME (HTTP) Aufrufe (GET, PUT)
    /// ausgeführt.
    /// </summary>
    public class SAPArchive : ISAPArchive
    {

        #region Fields

        /// <summary>
        /// Trace-Objekt.
        /// </summary>
        private Tracer trace = new Tracer(typeof(SAPArchive));

        /// <summary>
        /// Dataexchange.Archive WebProxy.
        /// </summary>
        private IWebProxy systemproxy;

        private SecurityProtocolType securityProtocolType = ArchiveSecurityProtocolType.GetDefault();
        
        private List<X509Certificate> certificates;

        #endregion


        #region Constructor

        /// <summary>
        /// Konstruktor.<br/>
        /// SAPArchive wird auf Gültigkeit der Serverzertifikate validiert.
        /// </summary>
        public SAPArchive()
        {
            // This limit applies to the whole process. It allows up to 20 parallel connections per
            // host.
            ServicePointManager.DefaultConnectionLimit = 20;
            LoadCertificate();
            // The callback accepts a server certificate only when TLS reported no policy errors.
            // Because it is added to a static event, it affects all HTTPS requests in the process.
            ServicePointManager.ServerCertificateValidationCallback += 
                new System.Net.Security.RemoteCertificateValidationCallback(
                    (object sender,
                        X509Certificate cert,
                        X509Chain chain,
                        System.Net.Security.SslPolicyErrors spe) => spe == System.Net.Security.SslPolicyErrors.None);
            // The first attempt of each request goes direct, and the system proxy is only tried
            // after a failure.
            systemproxy = null;
        }
        /// <summary>
        /// Konstruktor.<br/>
        /// SAPArchive wird auf Gültigkeit der Serverzertifikate validiert.
        /// </summary>
        public SAPArchive(SecurityProtocolType securityProtocolType)
        {
            ServicePointManager.DefaultConnectionLimit = 20;
            LoadCertificate();
            ServicePointManager.ServerCertificateValidationCallback +=
                new System.Net.Security.RemoteCertificateValidationCallback(
                    (object sender,
                        X509Certificate cert,
                        X509Chain chain,
                        System.Net.Security.SslPolicyErrors spe) => spe == System.Net.Security.SslPolicyErrors.None);
            systemproxy = null;
            // This overrides the default taken from ArchiveSecurityProtocolType.GetDefault(). It
            // is applied before every request, not at construction.
            this.securityProtocolType = securityProtocolType;
        }
        #endregion


        #region ISAPArchive Members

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
        public void CreateDocument(Uri uri, Stream documentStream, string contentType)
        {
            trace.Enter(new object[] { uri, contentType });

            // URI-Validierung. 
            CheckUri(uri, "create");

            // Streamvalidierung.
            this.CheckInStream(documentStream);

            // Allows exactly two attempts. After the first failure, whether an exception or a
            // status other than 201, the request is repeated through the system proxy. A second
            // failure clears the stored proxy and throws.
            bool bRetry = false;
            long startPosition = documentStream.Position;
            // Verlust des Systemproxys abfangen
            while (true)
            {

                try
                {
                    trace.WriteFinest("Create HttpWebRequest");
                    HttpWebRequest webRequest = WebRequest.Create(uri) as HttpWebRequest;

                    // Content-Type im HTTP-Header anpassen.
                    webRequest.ContentType = contentType;
                    webRequest.Method = "PUT";
                    webRequest.Proxy = this.systemproxy;
                    webRequest.KeepAlive = false;
                    // The upload gets 5 minutes (300000 ms).
                    webRequest.Timeout = 300000; // Millisekunden
                    // Reading Length requires a stream that supports seeking. The declared length
                    // must match the bytes copied below, or the request fails.
                    webRequest.ContentLength = documentStream.Length;

                    // ServicePointManager settings are process-wide. Setting the protocol here
                    // changes it for every other HTTP caller in the process too, so it is set
                    // again before each request to apply this instance's choice.
                    ServicePointManager.SecurityProtocol = securityProtocolType;
                    trace.WriteFine("Used SecurityProtocol: " + ServicePointManager.SecurityProtocol.ToString());
                    // Without this, the body would wait for a "100 Continue" reply before being
                    // sent. Like the protocol setting, this change applies to the whole service
                    // point for the host.
                    webRequest.ServicePoint.Expect100Continue = false;
                    webRequest.UseDefaultCredentials = true;
                    if(certificates != null)
                    {
                        webRequest.ClientCertificates.AddRange(certificates.ToArray());
                    }

                    // Schreiben der Daten (Dokumenteninhalt) in die Request-Kommunikation.
                    using (Stream requestStream = webRequest.GetRequestStream())
                    {
                        byte[] inBuffer = new byte[4096];
                        int numInBytes;
                        int dataCount = 0;
                        trace.WriteFinest("Write data into webrequest stream");
                        documentStream.Position = startPosition;

                        // The document is copied in 4 KB blocks from the position it had when the
                        // call began. The total in dataCount is only traced.
                        while ((numInBytes = documentStream.Read(inBuffer, 0, inBuffer.Length)) > 0)
                        {
                            requestStream.Write(inBuffer, 0, numInBytes);
                            dataCount += numInBytes;
                        }

                        trace.WriteFinest("Data written: " + dataCount);
                    }

                    // Lesen der Daten (Response) aus der Request-Kommunikation.
                    trace.WriteFinest("Look for WebResponse");
                    HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                    if (webRequest.HaveResponse)
                    {
                        trace.WriteFinest(string.Format("Webresponse={0}",webResponse.StatusCode.ToString()));

                        // Archive gibt 201 bei Erfolg zurück.
                        if (webResponse.StatusCode != HttpStatusCode.Created)
                        {
                            // Zweiter Versuch
                            if (bRetry == false)
                            {
                                bRetry = true;
                                trace.WriteFinest("Try WebRequest proxy with default credentials parameters");

                                systemproxy = GetSystemWebProxy(uri);
                                continue;
                            }

                            throw new Exception(Properties.Resources.HttpWebRequestFailed + " "
                                + Properties.Resources.ResponseStatus + " = " + webResponse.StatusCode.ToString() + ".");

                        }
                    }
                    else
                    {
                        trace.WriteFinest("No WebResponse data");
                    }
                }
                catch (Exception ex)
                {
                    string message = "";
                    // Joins the messages of the whole inner-exception chain with no separator, so
                    // the trace and the final exception show the root cause.
                    for (Exception inner = ex; inner != null; inner = inner.InnerException)
                    {
                        message += inner.Message;
                    }

                    if (bRetry == false)
                    {
                        bRetry = true;
                        trace.WriteInfo("Exception in WebRequest():\n" + message + ".\n Try SystemWebProxy");
                        systemproxy = GetSystemWebProxy(uri);
                    }
                    else
                    {
                        // Verbrauchten Systemproxy verwerfen
                        this.systemproxy = null;

                        // The stored proxy is cleared before throwing, so the next call on this
                        // instance starts without a proxy again.
                        throw trace.Leave(new Exception(
                            Properties.Resources.UnableToCreateDocumentInSAPArchive + " " 
                            + message + " URI = " + (uri == null ? null : uri.OriginalString) + ".", ex));
                    }
                    // Repeats the whole request, including building a new HttpWebRequest and
                    // writing the document stream again.
                    continue;
                }

                break;
            }

            trace.Leave();
        }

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
        /// <param name="ticketissuerURL">
        /// URI des SAP-Ticket-Ausstellers.
        /// </param>
        /// <returns>
        /// Wert des Cookie MYSAPSSO2.
        /// </returns>
        public string GetSSO2Ticket(Uri ticketissuerURL)
        {
            trace.Enter(new object[] { ticketissuerURL });

            string ticket = null;
            HttpWebRequest webRequest = null;
            try
            {
                webRequest = WebRequest.Create(ticketissuerURL) as HttpWebRequest;
                // A CookieContainer is required. Without it, the response's Cookies collection
                // stays empty and the MYSAPSSO2 cookie cannot be read.
                webRequest.CookieContainer = new CookieContainer();
                webRequest.MaximumAutomaticRedirections = 4;
                // This value is in kilobytes, so response headers are limited to 4 KB.
                webRequest.MaximumResponseHeadersLength = 4;
                // The portal is always called directly. No proxy fallback exists for the ticket.
                webRequest.Proxy = null;
                ServicePointManager.SecurityProtocol = securityProtocolType;
                trace.WriteFine("Used SecurityProtocol: " + ServicePointManager.SecurityProtocol.ToString());
                webRequest.ServicePoint.Expect100Continue = false;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webRequest.UseDefaultCredentials = true;

                HttpWebResponse web = webRequest.GetResponse() as HttpWebResponse;
                foreach (Cookie theCookie in web.Cookies)
                {
                    // The cookie name is compared case-sensitively. Only the first MYSAPSSO2
                    // cookie is used.
                    if (theCookie.Name == "MYSAPSSO2")
                    {
                        ticket = theCookie.Value;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }

                throw trace.Write(new Exception(
                    ex.Message + " URI = " + ticketissuerURL.OriginalString + ".", ex));
            }

            // A response without the cookie is treated as an error, so this method never returns
            // null.
            if (ticket == null)
            {
                throw trace.Write(new Exception(
                    Properties.Resources.UnableToGetTicketFromPortal + "\nURI = " + ticketissuerURL.OriginalString + "."));
            }

            return trace.Leave(ticket);
        }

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
        public Stream GetDocument(Uri uri, out string contentType)
        {
            trace.Enter(new object[] { uri });


            // URI-Validierung. 
            CheckUri(uri, "get");

            // Only one attempt is retried. The first failure switches to the system proxy, and the
            // second failure clears it and throws.
            HttpWebRequest webRequest = null;
            MemoryStream memoryStream = null;
            bool bRetry = false;
            // Verlust des Systemproxys abfangen
            while (true)
            {
                try
                {

                    webRequest = WebRequest.Create(uri) as HttpWebRequest;
                    webRequest.Method = "GET";
                    webRequest.Proxy = this.systemproxy;
                    webRequest.KeepAlive = false;
                    // The download gets 10 minutes (600000 ms).
                    webRequest.Timeout = 600000; // Millisekunden
                    ServicePointManager.SecurityProtocol = securityProtocolType;
                    trace.WriteFine("Used SecurityProtocol: " + ServicePointManager.SecurityProtocol.ToString());
                    webRequest.ServicePoint.Expect100Continue = false;
                    webRequest.UseDefaultCredentials = true;
                    if(certificates != null)
                    {
                       webRequest.ClientCertificates.AddRange(certificates.ToArray());
                    }
                    // The complete response is buffered in memory before returning, so the
                    // connection can be aborted and the caller gets a stream that supports
                    // seeking.
                    using (HttpWebResponse webResponse = GetArchiveHttpWebResponse(webRequest))
                    {
                        // MIME Content-Type zurückliefern.
                        contentType = webResponse.ContentType;
                        using (Stream responseStream = webResponse.GetResponseStream())
                        {
                            memoryStream = new MemoryStream();
                            CopyStream(responseStream, memoryStream);
                        }
                    }
                    // The request is aborted after a successful read because the response is
                    // already fully copied and KeepAlive is off.
                    webRequest.Abort();

                    return trace.Leave(memoryStream, contentType);
                }
                catch (Exception ex)
                {
                    string message = "";
                    for (Exception inner = ex; inner != null; inner = inner.InnerException)
                    {
                        message += inner.Message;
                    }
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }

                    if (bRetry == false)
                    {
                        bRetry = true;
                        trace.WriteInfo("Exception in WebRequest():\n" + message + ".\n Try SystemWebProxy");
                        systemproxy = GetSystemWebProxy(uri);
                    }
                    else
                    {
                        // Verbrauchten Systemproxy verwerfen
                        this.systemproxy = null;

                        // The stored proxy is reset before throwing, so the next call starts with
                        // a direct connection.
                        throw trace.Leave(new Exception(Properties.Resources.UnableToGetDocumentFromSAPArchive
                        + "\n" + message + "\nURI = " + (uri == null ? null : uri.OriginalString) + ".\n", ex));
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// SAP-Contentserver: Datei abholen.<br/>
        /// </summary>
        /// <remarks>
        /// Nutzung des SAP-Contentservers als Webserver, Aufruf der Adresse ohne Angabe von Kommandos.
        /// </remarks>
        /// <example>
        /// SAPArchive archive = new SAPArchive();
        /// Uri uri = "...";
        /// using (Stream fileStream= archive.GetFile(uri))
        /// {
        ///  // ...
        /// }
        /// </example>
        /// <param name='uri'>
        /// URI des SAP-Contentservers.
        /// </param>
        /// <returns>
        /// Vom Server gefüllter Archiv-Output-Stream.
        /// </returns>
        public Stream GetFile(Uri uri)
        {
            trace.Enter(new object[] { uri });

            HttpWebRequest webRequest = null;
            MemoryStream memoryStream = null;
            // Verlust des Systemproxys abfangen
            while (true)
            {
                try
                {

                    webRequest = WebRequest.Create(uri) as HttpWebRequest;
                    webRequest.Method = "GET";
                    webRequest.Proxy = this.systemproxy;
                    webRequest.KeepAlive = false;
                    if (certificates != null)
                    {
                        webRequest.ClientCertificates.AddRange(certificates.ToArray());
                    }
                    string contentType;
                    using (HttpWebResponse webResponse = GetArchiveHttpWebResponse(webRequest))
                    {
                        contentType = webResponse.ContentType;
                        using (Stream responseStream = webResponse.GetResponseStream())
                        {
                            memoryStream = new MemoryStream();
                            CopyStream(responseStream, memoryStream);
                        }
                    }
                    webRequest.Abort();

                    return trace.Leave(memoryStream, contentType);
                }
                catch (Exception ex)
                {
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }
                    // This is the same retry rule as in GetDocumentInfo. The first failure stores
                    // the system proxy and repeats the request. Once a proxy is stored, the next
                    // failure throws, and the stored proxy is kept for later calls on this
                    // instance.
                    if (this.systemproxy == null)
                    {
                        this.systemproxy = WebRequest.GetSystemWebProxy();
                        this.systemproxy.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else
                    {
                        throw trace.Write(new Exception(Properties.Resources.UnableToGetDocumentFromSAPArchive + " "
                            + ex.Message + " URI = " + (uri == null ? null : uri.OriginalString) + ".", ex));
                    }
                    continue;
                }
                break;
            }
        }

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
        public SAPArchiveDocumentInfo GetDocumentInfo(Uri uri)
        {
            trace.Enter(new object[] { uri });

            HttpWebRequest webRequest = null;
            // Verlust des Systemproxys abfangen
            while (true)
            {
                try
                {
                    if (uri == null)
                    {
                        throw new Exception(Properties.Resources.ArgumentUriMustNotBeNull);
                    }
                    // The replacement is case-sensitive, so a URI built for "?get" is sent as
                    // "?info" instead. A URI with "?GET" or another command is sent unchanged. No
                    // CheckUri runs here, so any non-null URI is accepted.
                    uri = new Uri(uri.OriginalString.Replace("?get", "?info"));

                    webRequest = WebRequest.Create(uri) as HttpWebRequest;
                    webRequest.Method = "GET";
                    // This request always goes through the system proxy with default credentials,
                    // whatever is stored in systemproxy. The field only decides whether a failure
                    // is retried.
                    IWebProxy webProxy = WebRequest.GetSystemWebProxy();
                    webProxy.Credentials = CredentialCache.DefaultCredentials;
                    webRequest.Proxy = webProxy;
                    webRequest.KeepAlive = false;
                    if (certificates != null)
                    {
                        webRequest.ClientCertificates.AddRange(certificates.ToArray());
                    }

                    HttpWebResponse webResponse = GetArchiveHttpWebResponse(webRequest);

                    // http-Info wird als ASCII hinterlegt.
                    // Fremdzeichen gibt es nicht in den Pfaden der Dokumentenserver.
                    Encoding encoding = Encoding.ASCII;
                    string content = null;
                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        byte[] responseBuffer = new byte[1024];
                        int responseBufferLength = 0;
                        while ((responseBufferLength = responseStream.Read(responseBuffer, 0, responseBuffer.Length)) > 0)
                        {
                            // The body is decoded as ASCII block by block. The content stays null
                            // when the body is empty.
                            content += encoding.GetString(responseBuffer, 0, responseBufferLength);
                        }
                    }

                    SAPArchiveDocumentInfo documentInfo = new SAPArchiveDocumentInfo();
                    documentInfo.ContentType = TryGetContentType(webResponse, "Content-Type");
                    documentInfo.Boundary = TryGetBoundary(webResponse, "Content-Type");
                    documentInfo.ContentLength = TryGetInt(webResponse, "Content-Length");
                    documentInfo.XDateTimeC = TryGetDateTime(webResponse, "X-dateC", "X-timeC");
                    documentInfo.XDateTimeM = TryGetDateTime(webResponse, "X-dateM", "X-timeM");
                    documentInfo.XNumberComps = TryGetInt(webResponse, "X-numberComps", "X-numComps");
                    documentInfo.XContentRep = TryGetString(webResponse, "X-contentRep");
                    documentInfo.XDocId = TryGetString(webResponse, "X-docId");
                    documentInfo.XDocStatus = TryGetString(webResponse, "X-docStatus");
                    documentInfo.XPVersion = TryGetString(webResponse, "X-pVersion");
                    // This value is read from the response body, not from a header, and is summed
                    // over all matching lines (see TryGetInt(string, string)).
                    documentInfo.XContentLength = TryGetInt(content, "X-Content-Length");
                    webRequest.Abort();

                    return trace.Leave(documentInfo, documentInfo.XDocId, documentInfo.ContentLength);
                }
                catch (Exception ex)
                {
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }
                    // A retry happens only while no proxy is stored in the field. If an earlier
                    // call on this instance already stored one, the first failure is thrown at
                    // once, and the field is never reset here.
                    if (this.systemproxy == null)
                    {
                        this.systemproxy = WebRequest.GetSystemWebProxy();
                        this.systemproxy.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else
                    {
                        throw trace.Write(new Exception("Unable to get document info from SAP archive. "
                            + ex.Message + " URI = " + (uri == null ? null : uri.OriginalString) + ".", ex));
                    }
                    continue;
                }
                break;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// A change here takes effect at the next request, because the value is written to
        /// ServicePointManager each time.
        /// </summary>
        public SecurityProtocolType SecurityProtocolType
        {
            get { return securityProtocolType; }
            set { securityProtocolType = value; }
        }
        #endregion


        #region private-Functions

        /// <summary>
        /// Every line whose text before the first colon matches the name adds its number to the
        /// total. For example, "X-Content-Length: 100" and "X-Content-Length: 250" give 350. No
        /// match gives 0. Null content, or any value that fails int.Parse, gives -1.
        /// </summary>
        private static int TryGetInt(string content, string name)
        {
            try
            {
                int i = 0;
                foreach (string theLine in content.Split("\n".ToCharArray()))
                {
                    string[] temp = theLine.Split(":".ToCharArray());
                    if(temp.Length >=2 ) {
                        if (temp[0].Trim() == name)
                        {
                            i += int.Parse(temp[1]);
                        }
                    }
                }
                return i;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Takes the text after the first '=' of the second ';'-separated part. For example,
        /// "multipart/mixed; boundary=abc" gives "abc". A Content-Type without a ';' or without an
        /// '=' throws inside and returns null.
        /// </summary>
        private string TryGetBoundary(HttpWebResponse webResponse, string name)
        {
            try
            {
                return TryGetString(webResponse, name).Split(";".ToCharArray())[1].Split("=".ToCharArray())[1];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the media type before the first ';'. For example, "multipart/mixed;
        /// boundary=abc" gives "multipart/mixed". A missing header gives null.
        /// </summary>
        private string TryGetContentType(HttpWebResponse webResponse, string name)
        {
            try
            {
                return TryGetString(webResponse, name).Split(";".ToCharArray())[0];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The date header and the time header are parsed separately and added together. If either
        /// is missing or unparsable, the result is DateTime.MinValue, never an exception. Parsing
        /// uses the current culture.
        /// </summary>
        private static DateTime TryGetDateTime(HttpWebResponse webResponse, string dateName, string timeName)
        {
            try
            {
                return DateTime.Parse(TryGetString(webResponse, dateName))
                    + TimeSpan.Parse(TryGetString(webResponse, timeName));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// The names are tried in order and the first one that parses wins. A missing header makes
        /// int.Parse throw on null, which is caught so the next name is tried. If none parse, the
        /// result is -1. This lets "X-numberComps" and "X-numComps" be read as the same value.
        /// </summary>
        private static int TryGetInt(HttpWebResponse webResponse, params string[] names)
        {
            foreach (string name in names)
            {
                try
                {
                    return int.Parse(TryGetString(webResponse, name));
                }
                catch
                {
                    continue;
                }
            }
            return -1;
        }

        private static string TryGetString(HttpWebResponse webResponse, string name)
        {
            try
            {
                return webResponse.Headers[name];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only 200 OK counts as success. Any other status that GetResponse returns without
        /// throwing is turned into an exception. A WebException that carries an HTTP response is
        /// rethrown with the archive-specific text for its status. Without a response, as with DNS
        /// or connection errors, the original WebException goes up unchanged.
        /// </summary>
        private static HttpWebResponse GetArchiveHttpWebResponse(HttpWebRequest webRequest)
        {
            try
            {
                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                if (!webRequest.HaveResponse)
                {
                    throw new Exception(
                        Properties.Resources.HttpWebRequestFailed + " "
                        + Properties.Resources.ResponseIsMissing);
                }

                if (webResponse.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(GetMessageByArchiveStatusCode(webResponse.StatusCode));
                }

                return webResponse;
            }
            catch (WebException wex)
            {
                // Archive liefert eine Exception mit HttpWebResponse.
                if (wex.Response is HttpWebResponse)
                {
                    throw new Exception(GetMessageByArchiveStatusCode(
                        (wex.Response as HttpWebResponse).StatusCode) + " " + wex.Message, wex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Every message ends with the status name. For example, 404 gives the not-found text plus
        /// " Response Status = NotFound.". Codes not listed, including 402 and 403, keep the
        /// generic "HTTP Web Request failed" text.
        /// </summary>
        private static string GetMessageByArchiveStatusCode(HttpStatusCode statusCode)
        {
            string result = Properties.Resources.HttpWebRequestFailed;
            switch (statusCode)
            {
                case (HttpStatusCode.BadRequest): // 400.
                    result = Properties.Resources.ABadArgumentWasUsedInTheWebRequestOrAnUnknownFunctionWasUsed;
                    break;
                case (HttpStatusCode.Unauthorized): // 401
                    result = Properties.Resources.AccessToTheDocumentWasNotPermitted;
                    break;
                case (System.Net.HttpStatusCode.NotFound): // 404.
                    result = Properties.Resources.TheDocumentWasNotFoundInTheArchive;
                    break;
                case (System.Net.HttpStatusCode.Conflict): // 409.
                    result = Properties.Resources.TheDocumentIsNotAccessible;
                    break;
                case (System.Net.HttpStatusCode.InternalServerError): // 500.
                    result = Properties.Resources.AnInternalErrorOccurredInTheArchiveContentServer;
                    break;
                case (HttpStatusCode.PaymentRequired):
                    break;
                case (HttpStatusCode.Forbidden):
                    break;
            }
            result += " " + Properties.Resources.ResponseStatus + " = " + statusCode.ToString() + ".";
            return result;
        }

        /// <summary>
        /// The query is compared in lower case and must start with "?" + command + "&amp;".
        /// "?GET&amp;xinstid=1" passes for "get", while "?get" alone or "?info&amp;..." fails. A
        /// null URI throws before the query is read.
        /// </summary>
        private static void CheckUri(Uri uri, string command)
        {
            if (uri == null)
            {
                throw new Exception(Properties.Resources.URIMustNotBeNull);
            }

            // Query eines SAP-ArchiveHTTP-Kommandos abfragen.
            if (!uri.Query.ToLower().StartsWith("?" + command + "&"))
            {
                throw new Exception(
                    Properties.Resources.MissingSAPContentMangerGetCommandInURI
                    + " URI = " + uri.OriginalString);
            }
        }

        private void CheckInStream(Stream inStream)
        {
            if (inStream == null)
            {
                throw new Exception(Properties.Resources.StreamMustNotBeNull);
            }
            if (!inStream.CanRead)
            {
                throw new Exception(Properties.Resources.StreamIsNotReadable);
            }
        }

        /// <summary>
        /// Loads every "*.cer" file from a "Certificates" folder next to this assembly. The list
        /// stays null when the folder is missing or empty, or when the assembly has no file
        /// location, and callers use that null to skip client certificates. A file that cannot be
        /// read throws out of the constructor.
        /// </summary>
        private int LoadCertificate()
        {
            certificates = null;
            string location = Assembly.GetExecutingAssembly().Location;
            if (string.IsNullOrEmpty(location))
            {
                return 0;
            }
            string path = Path.Combine(Path.GetDirectoryName(location), "Certificates");
            if (! Directory.Exists(path))
            {
                return 0;
            }
            foreach (string file in Directory.GetFiles(path, "*.cer"))
            {
                X509Certificate certificate = X509Certificate.CreateFromCertFile(file);
                if(certificates == null)
                {
                    certificates = new List<System.Security.Cryptography.X509Certificates.X509Certificate>();
                }
                certificates.Add(certificate);
            }
            if (certificates != null)
            {
                return certificates.Count;
            }
            return 0;
        }

        /// <summary>
        /// May return null when no system proxy is configured. In that case the request goes out
        /// without a proxy.
        /// </summary>
        private IWebProxy GetSystemWebProxy(Uri uri)
        {
            IWebProxy webProxy = WebRequest.GetSystemWebProxy();
            if(webProxy == null)
            {
                trace.WriteFinest("No SystemWebProxy defined");
            }
            else
            {
                webProxy.Credentials = CredentialCache.DefaultCredentials;

                trace.WriteFinest(string.Format("Proxy URI: {0}", webProxy.GetProxy(uri).AbsolutePath));
            }

            return webProxy;
        }

        /// <summary>
        /// Copies in 1 KB blocks until Read returns 0. Both streams are then rewound where they
        /// support seeking, so the returned MemoryStream is read from its first byte.
        /// </summary>
        private void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[1024];
            int count;
            while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, count);
            }
            if (input.CanSeek)
            {
                input.Seek(0, SeekOrigin.Begin);
            }
            if (output.CanSeek)
            {
                output.Seek(0, SeekOrigin.Begin);
            }
        }

        #endregion
    }
}
