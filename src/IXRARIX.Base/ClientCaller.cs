/*
 * Sends multipart HTTP POST requests to configured service routes and turns the replies into
 * strings or response objects. Each public send method builds its body through BaseHelper, gets a
 * fresh handler from HandleCertificates (with an optional client certificate from the certificate
 * store), traces the certificate setup, and then posts through ExecuteHttpCall. ExecuteHttpCall
 * applies the proxy, TLS protocol and timeout settings and blocks until the reply arrives. The
 * methods share the static tracer and change process-wide ServicePointManager settings on every
 * call. HttpRequestExtensions and TimeoutHandler keep a per-request timeout in the request
 * properties and report an expired timer as TimeoutException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RepoBase;
using DrabeTix.Diagnostics.Tracing;

namespace IXRARIX.Base
{
	/// <summary>
	/// clientCaller facade for all operations
	/// </summary>
	public class ClientCaller
	{ 

        /// <summary>
        /// Every new instance hands TraceConfigurator the path of a trace config file, built from
        /// TraceManager.RootPath and a fixed file name.
        /// </summary>
        public ClientCaller()
		{
            TraceConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(TraceManager.RootPath, "InformationExtractionService" + ".traceconfig")));
        }

        /// <summary>
        /// sends the repository parameter set as multipart content to the repository service <para />
        /// throws a WebException if the service does not answer with a success status
        /// </summary>
        /// <param name="http_data"></param>
        /// <param name="paramSet"></param>
        /// <returns>content of the response or its status code if the content is empty</returns>
        public string SendParamSetRepository(basic_conn_data http_data, RepositoryRequestSet paramSet)
        {
            // paramSet.request is dereferenced here, so a null request throws
            // NullReferenceException before any content is built.
            trace.WriteInfo("Triggering http multipart call for action '" + paramSet.request.action_id + "' to repository service '" + http_data.route + "'");

            string response = "";
            //create the content and add it to the multipart body
            List<StringContent> contents = new List<StringContent>();
            // The helper adds each StringContent part it creates to contents, so those parts can
            // be disposed in the loop at the end of the method.
            using (var content = BaseHelper.CreateContentRepository(paramSet, contents))
            {
                //Make the call
                using (var clientCertificationHandler = HandleCertificates(http_data.client_info_option, http_data.client_info_subject, http_data.client_info_location))
                {
                    trace.WriteFinest("Multipart value is: " + content.ToString());
                    if (clientCertificationHandler != null)
                    {
                        trace.WriteFine("Http client certification option is set to '" + clientCertificationHandler.ClientCertificateOptions.ToString() + "'");
                        if (clientCertificationHandler.ClientCertificateOptions.ToString().Equals("Manual"))
                        {
                            // The count is zero when HandleCertificates did not find the
                            // configured subject, because the handler is still set to Manual in
                            // that case.
                            trace.WriteFine("No of client certificates which has been added to the handler: " + clientCertificationHandler.ClientCertificates.Count.ToString());
                            for (int i = 0; i < clientCertificationHandler.ClientCertificates.Count; ++i)
                            {
                                trace.WriteFine("Subject of added client certificate '" + clientCertificationHandler.ClientCertificates[0].Subject.ToString() + "'");
                            }
                        }
                    }

                    // Blocks until the reply arrives, and any transport failure comes back as a
                    // plain Exception with the joined messages; this using disposes the reply once
                    // it has been read.
                    using (var httpResponse = ExecuteHttpCall(http_data.route, http_data.web_proxy, clientCertificationHandler, content, http_data.supported_security_protocol_types, http_data.client_caller_timeout))
                    {
                        trace.WriteFine("Multipart-Response received from service " + http_data.route 
                            + ": '" + httpResponse.Content.IsMimeMultipartContent().ToString() + "'");
                        string contentId = "";
                        // For a multipart reply, each part overwrites contentId and response, so
                        // the last part wins; with parts "a" and "b", both values come from "b".
                        if (httpResponse.Content.IsMimeMultipartContent())
                        {
                            var streamProvider = httpResponse.Content.ReadAsMultipartAsync().Result;
                            foreach (HttpContent responseContent in streamProvider.Contents)
                            {
                                contentId = responseContent.Headers.ContentDisposition.Name;
                                trace.WriteFine("Identifier of multipart content is: " + contentId);
                                response = responseContent.ReadAsStringAsync().Result;
                            }
                        }
                        else
                        {
                            // For a plain reply, both variables hold the whole body, so the
                            // WebException below carries the body text as its last segment.
                            contentId = response = httpResponse.Content.ReadAsStringAsync().Result;
                        }
                        if (httpResponse.IsSuccessStatusCode)
                        {
                            trace.WriteInfo(paramSet.request.request_id + " - Response has been successful - having status '" 
                                + httpResponse.StatusCode.ToString() + "' with response identifier '" + contentId + "'");
                        }
                        else
                        {
                            trace.WriteError(paramSet.request.request_id + " - Response has NOT been successful - error status '" 
                                + httpResponse.StatusCode.ToString() + "' with message '" + httpResponse.ReasonPhrase + "'");
                            // The message has the form "StatusCode : ReasonPhrase; contentId",
                            // e.g. "NotFound : Not Found; <body>"; the using blocks still dispose
                            // the handler, reply and content as the exception leaves.
                            throw new WebException(httpResponse.StatusCode + " : " + httpResponse.ReasonPhrase
                                + "; " + contentId);
                        }

						// A successful reply with an empty body returns the status name instead,
						// e.g. "NoContent" for a 204.
						if (string.IsNullOrEmpty(response))
						{
							response = httpResponse.StatusCode.ToString();
						}
                    }
                }
            }

            foreach (StringContent stringContent in contents)
            {
                stringContent.Dispose();
            }

            return response;
        }


        /// <summary>
        /// responses are not saved but send to the given route <para />
        /// response and request have the same id
        /// </summary>
        /// <param name="action_id"></param>
        /// <param name="http_data"></param>
        /// <param name="actionResponseSet"></param>
        /// <returns></returns>
        public response SendResponseSetCloud(string action_id, basic_conn_data http_data, ActionResponseSet actionResponseSet)
        {
            // Filled from the HTTP status and body; request_id is copied only when
            // actionResponseSet.response is not null.
            response response = new response();
            trace.WriteFine("REST Multipart call will be triggered to http service '" + http_data.route + "'");

            //add content for each response file
            var content = BaseHelper.CreateContentResponse(actionResponseSet);

            //Make the call and check the result in Content
            using (var clientCertificationHandler = HandleCertificates(http_data.client_info_option, http_data.client_info_subject, http_data.client_info_location))
            {
                if (clientCertificationHandler != null)
                {
                    trace.WriteFine("Http client certification option is set to '" + clientCertificationHandler.ClientCertificateOptions.ToString() + "'");
                    if (clientCertificationHandler.ClientCertificateOptions.ToString().Equals("Manual"))
                    {
                        trace.WriteFine("No of client certificates which has been added to the handler: " + clientCertificationHandler.ClientCertificates.Count.ToString());
                        for (int i = 0; i < clientCertificationHandler.ClientCertificates.Count; ++i)
                        {
                            trace.WriteFine("Subject of added client certificate '" + clientCertificationHandler.ClientCertificates[0].Subject.ToString() + "'");
                        }
                    }
                }

                // Unlike SendParamSetRepository, a failed status does not throw here; it is
                // returned to the caller in response.status.
                using (var httpResponse = ExecuteHttpCall(http_data.route, http_data.web_proxy, clientCertificationHandler, content, http_data.supported_security_protocol_types, http_data.client_caller_timeout))
                {
                    // Reads the whole body first; for a multipart reply, this value is replaced by
                    // the body of the last part.
                    var contentString = httpResponse.Content.ReadAsStringAsync().Result;
                    trace.WriteFine("Multipart-Response received from service " + http_data.route 
                        + ": '" + httpResponse.Content.IsMimeMultipartContent().ToString() + "'");
                    if (httpResponse.Content.IsMimeMultipartContent())
                    {
                        var streamProvider = httpResponse.Content.ReadAsMultipartAsync().Result;
                        foreach (HttpContent responseContent in streamProvider.Contents)
                        {
                            contentString = responseContent.ReadAsStringAsync().Result;
                        }
                    }
                    trace.WriteFine("Response received from service " + http_data.route + ": '" + contentString + "'");
                    //parse the response and return the call status
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        // The null-conditional keeps the trace working when
                        // actionResponseSet.response is null, logging an empty id.
                        trace.WriteInfo(actionResponseSet.response?.request_id + " - Response has been successful having status '" + httpResponse.StatusCode.ToString() + "'");
                    }
                    else
                    {
                        trace.WriteError(actionResponseSet.response?.request_id + " - Response has NOT been successful error status is '" + httpResponse.StatusCode.ToString() + "'");
                    }

                    //fill the call result
                    if (actionResponseSet.response != null) response.request_id = actionResponseSet.response.request_id;

                    // The status is stored as its enum name, e.g. "OK" or "BadRequest", and the
                    // message holds the body or last part.
                    response.status = httpResponse.StatusCode.ToString();

                    response.message = contentString;
                    return response;
                }
            }
        }

        /// <summary>
        /// sends the action parameters to a configured cloud http endpoint <para />
        /// the call is synchronous <para />
        /// the post and the response are logged
        /// </summary>
        /// <param name="paramSet"></param>
        /// <param name="http_data"></param>
        /// <returns>the deserialized response or an error response if it could not be read</returns>
        public response SendParamSetCloud(ActionRequestSet paramSet, basic_conn_data http_data)
        {
            // This default object is returned only when deserialization fails; otherwise the
            // deserialized object replaces it.
            response response = new response();
            trace.WriteFine("REST Multipart call will be triggered to http service '" + http_data.route + "'");

            //add content to the multipart
            var content = BaseHelper.CreateContentRequest(paramSet);

            //Make the call
            using (var clientCertificationHandler = HandleCertificates(http_data.client_info_option, http_data.client_info_subject, http_data.client_info_location))
            {
                if (clientCertificationHandler != null)
                {
                    trace.WriteFine("Http client certification option is set to '" + clientCertificationHandler.ClientCertificateOptions.ToString() + "'");
                    if (clientCertificationHandler.ClientCertificateOptions.ToString().Equals("Manual"))
                    {
                        trace.WriteFine("No of client certificates which has been added to the handler: " + clientCertificationHandler.ClientCertificates.Count.ToString());
                        for (int i = 0; i < clientCertificationHandler.ClientCertificates.Count; ++i)
                        {
                            trace.WriteFine("Subject of added client certificate '" + clientCertificationHandler.ClientCertificates[0].Subject.ToString() + "'");
                        }
                    }
                }

                using (var httpResponse = ExecuteHttpCall(http_data.route, http_data.web_proxy, clientCertificationHandler, content, http_data.supported_security_protocol_types, http_data.client_caller_timeout))
                {
                    var contentString = httpResponse.Content.ReadAsStringAsync().Result;

                    // When the reply is multipart, the last part's body is the one that is logged
                    // and deserialized.
                    if (httpResponse.Content.IsMimeMultipartContent())
                    {
                        var streamProvider = httpResponse.Content.ReadAsMultipartAsync().Result;
                        foreach (HttpContent responseContent in streamProvider.Contents)
                        {
                            contentString = responseContent.ReadAsStringAsync().Result;
                        }
                    }

                    trace.WriteFine("Response received from service " + http_data.route + ": '" + contentString + "'");
                    //parse the response and return the call status
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        trace.WriteInfo(paramSet.request.request_id + " - Response has been successful having status '" + httpResponse.StatusCode.ToString() + "'");
                    }
                    else
                    {
                        trace.WriteError(paramSet.request.request_id + " - Response has NOT been successful error status is '" + httpResponse.StatusCode.ToString() + "'");
                    }

                    //fill the call result
                    try
                    {
                        // The body is parsed as XML whatever the HTTP status was, so an error
                        // reply whose body is a valid response XML is returned as that object.
                        response = BaseHelper.DeserializeFormatter<response>(new XmlMediaTypeFormatter(), contentString);
                    }
                    catch (Exception ex)
                    {
                        trace.WriteError(ex.Message, ex);
                        // Any parse failure yields status "InternalServerError" and the exception
                        // message, so this method does not throw on unreadable replies.
                        response.status = System.Net.HttpStatusCode.InternalServerError.ToString();
                        response.message = ex.Message;
                    }
                    return response;
                }
            }
        }

        /// <summary>
        /// sends the action parameters to a configured cloud http endpoint and returns the raw response content
        /// </summary>
        /// <param name="paramSet"></param>
        /// <param name="http_data"></param>
        /// <returns></returns>
        public string ExportParamSetCloud(ActionRequestSet paramSet, basic_conn_data http_data)
        {
			Content[] contentResult = new Content[]{ };

            trace.WriteFine("REST Multipart call will be triggered to http service '" + http_data.route + "'");

            //add content to the multipart
            var content = BaseHelper.CreateContentRequest(paramSet);

            //Make the call
            using (var clientCertificationHandler = HandleCertificates(http_data.client_info_option, http_data.client_info_subject, http_data.client_info_location))
            {
                if (clientCertificationHandler != null)
                {
                    trace.WriteFine("Http client certification option is set to '" + clientCertificationHandler.ClientCertificateOptions.ToString() + "'");
                    if (clientCertificationHandler.ClientCertificateOptions.ToString().Equals("Manual"))
                    {
                        trace.WriteFine("No of client certificates which has been added to the handler: " + clientCertificationHandler.ClientCertificates.Count.ToString());
                        for (int i = 0; i < clientCertificationHandler.ClientCertificates.Count; ++i)
                        {
                            trace.WriteFine("Subject of added client certificate '" + clientCertificationHandler.ClientCertificates[0].Subject.ToString() + "'");
                        }
                    }
                }

                using (var httpResponse = ExecuteHttpCall(http_data.route, http_data.web_proxy, clientCertificationHandler, content, http_data.supported_security_protocol_types, http_data.client_caller_timeout))
                {
                    // The returned string is the body as read here; the multipart branch below
                    // does not change it.
                    var contentString = httpResponse.Content.ReadAsStringAsync().Result;

                    if (httpResponse.Content.IsMimeMultipartContent())
                    {
                        var streamProvider = httpResponse.Content.ReadAsMultipartAsync().Result;

                        foreach (HttpContent responseContent in streamProvider.Contents)
                        {
                        }
                    }

                    //parse the response and return the call status
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        trace.WriteInfo(paramSet.request.request_id + " - Response has been successful having status '" + httpResponse.StatusCode.ToString() + "'");
                    }
                    else
                    {
                        trace.WriteError(paramSet.request.request_id + " - Response has NOT been successful error status is '" + httpResponse.StatusCode.ToString() + "'");
                    }

                    return contentString;
                }
            }
        }

        /// <summary>
        /// Shared by all instances and by the static helpers.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ClientCaller));
        /// <summary>
        /// ValidateServerCertificateDevSystem compares a server certificate's subject against this
        /// value; nothing in this class assigns it.
        /// </summary>
        private static string serverTrustCertName = string.Empty;

		/// <summary>
		/// Returns a new handler on each call, which the caller owns and disposes. Only the exact
		/// string "manual" selects manual mode; any other value, null included, gives Automatic.
		/// The certificate is looked up by subject distinguished name in the My store, under
		/// CurrentUser for "currentUser" and under LocalMachine for anything else.
		/// </summary>
		public static WebRequestHandler HandleCertificates(string clientCertificationOption, string distinguishedName, string storeCertLocation)
		{
			WebRequestHandler clientCertificationHandler = new WebRequestHandler();

			//client certification configuration
			if (clientCertificationOption == "manual")
			{
				clientCertificationHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
				// Keeps the handler from sending the process's default Windows credentials
				// alongside the client certificate.
				clientCertificationHandler.UseDefaultCredentials = false;
                StoreLocation storeLocation = StoreLocation.LocalMachine;
                if (storeCertLocation == "currentUser")
                {
                    storeLocation = StoreLocation.CurrentUser;
                }

                X509Certificate2 certificate = FindSubjectNameInStore(distinguishedName, StoreName.My, storeLocation);

				// If no match is found, the handler stays in Manual mode with no certificate. The
				// warning is written only when a distinguished name was given.
				if (certificate != null)
				{
					clientCertificationHandler.ClientCertificates.Add(certificate);
				}
				else if (!string.IsNullOrEmpty(distinguishedName))
				{
					trace.WriteWarning("Certificate having distinguished name '" + distinguishedName + "' not found in local certificate store '" + storeLocation.ToString() + "'");
				}
			}
			else
			{
				clientCertificationHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;
			}

			return clientCertificationHandler;

		}

		/// <summary>
		/// checks if a certificate has an error and if
		/// no error exists checks if the subject matches the trusted certificate subject.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="certificate"></param>
		/// <param name="chain"></param>
		/// <param name="sslPolicyErrors"></param>
		/// <returns></returns>
		private bool ValidateServerCertificateDevSystem(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			System.Net.Security.SslPolicyErrors sslPolicyErrors
		)
		{
			// Any chain or name error is accepted only when the certificate's subject string
			// equals serverTrustCertName exactly, whichever errors were reported.
			if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None) return true;

			if (certificate.Subject == serverTrustCertName)
			{
				return true;
			}

			return false;
		}




		/// <summary>
		/// returns the status code and reason phrase which result from the execution of the http get call
		/// excecuted using an HttpMessageHandler
		/// </summary>
		/// <param name="serviceUrl"></param>
		/// <param name="webProxyAddress"></param>
		/// <param name="certHandler"></param>
		/// <returns></returns>
		public static string ExecuteHttpGetCall(string serviceUrl, string webProxyAddress, WebRequestHandler certHandler)
		{
			// Returns "StatusCode ReasonPhrase", e.g. "NotFound Not Found". It returns null when
			// the blocking GetAsync fails with an AggregateException; other exception types
			// propagate.
			try
			{
				//support for HTTP proxy

				if (!string.IsNullOrEmpty(webProxyAddress))
				{
					trace.WriteFine("certificationHandler initialized using Proxy setup " + webProxyAddress);
					// bypassOnLocal is false and the bypass list is empty, so every request goes
					// through the proxy, including requests to local addresses.
					certHandler.Proxy = new WebProxy(webProxyAddress, false, new string[] { });
					certHandler.UseProxy = true;
				}

                HttpClient httpClient = new HttpClient(certHandler) { DefaultRequestHeaders = { ExpectContinue = false } };
				// Removes the Expect: 100-continue handshake so the request is sent without
				// waiting for an interim reply; the ServicePointManager flag applies to the whole
				// process.
				httpClient.DefaultRequestHeaders.Expect.Clear();
				ServicePointManager.Expect100Continue = false;
                // .Result blocks the calling thread, and failures arrive wrapped in
                // AggregateException, which the catch below handles.
                var httpResponse = httpClient.GetAsync(serviceUrl).Result;
				HttpStatusCode statusCode = httpResponse.StatusCode;
				return statusCode.ToString() + " " + httpResponse.ReasonPhrase;
			}
			catch (AggregateException ex)
			{
				var exceptions = ex.InnerExceptions;
				return null;
			}
		}


		/// <summary>
		/// returns the response message which results from the execution of the http post call
		/// excecuted using an HttpMessageHandler
		/// </summary>
		/// <param name="serviceUrl"></param>
		/// <param name="webProxyAddress"></param>
		/// <param name="certHandler"></param>
		/// <param name="multipartContent"></param>
		/// <param name="supportedSecurityProtocolTypes"></param>
		/// <param name="timeout"></param>
		/// <param name="attempts"></param>
		/// <returns></returns>
		private static HttpResponseMessage ExecuteHttpCall(string serviceUrl, string webProxyAddress, WebRequestHandler certHandler, MultipartFormDataContent multipartContent, string supportedSecurityProtocolTypes, string timeout, int attempts = 3)
		{
			// Measures the time until the reply or failure, so the error message can report how
			// long the call took.
			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			try
			{
                watch.Start();
				trace.WriteFine("sending multipart message via httpClient using 'certificationHandler'");

				//support for HTTP proxy
				if (!string.IsNullOrEmpty(webProxyAddress))
				{
					trace.WriteFine("certificationHandler initialized using Proxy setup " + webProxyAddress);
					certHandler.Proxy = new WebProxy(webProxyAddress, false, new string[] { });
					certHandler.UseProxy = true;
				}

                // Disposing an HttpClient built this way also disposes certHandler, so each
                // handler serves only one call, and callers get a fresh one from
                // HandleCertificates each time.
                using (HttpClient httpClient = new HttpClient(certHandler))
				{
					httpClient.DefaultRequestHeaders.ExpectContinue = false;
					httpClient.DefaultRequestHeaders.Expect.Clear();
				    ServicePointManager.Expect100Continue = false;
						/*
						Check configured security protocol
						*/
						if (!string.IsNullOrEmpty(supportedSecurityProtocolTypes))
						{
							// Starts from SystemDefault, which adds no flag, and ORs in each
							// listed name that begins with "Tls" and exactly matches an enum name.
							// For example, "Tls11,Tls12" gives Tls11 | Tls12. " Tls12" with a
							// leading space matches nothing, because entries are not trimmed, and
							// non-Tls names are ignored.
							SecurityProtocolType securityProtocol = SecurityProtocolType.SystemDefault;
							var definedProtocols = Enum.GetValues(typeof(SecurityProtocolType));

							foreach (string tlsSecurityProtocol in supportedSecurityProtocolTypes.Split(','))
							{
								//add each valid configured TLS protocol to the securityProtocol variable
								if (tlsSecurityProtocol.StartsWith("Tls"))
								{
									foreach (var v in definedProtocols)
									{
										if (Enum.GetName(typeof(SecurityProtocolType), v) == tlsSecurityProtocol)
											securityProtocol = securityProtocol | (SecurityProtocolType)v;
									}
								}
							}
							// ServicePointManager.SecurityProtocol is process-wide, so this
							// affects every later connection in the process, not only this call.
							ServicePointManager.SecurityProtocol = securityProtocol;

							trace.WriteFine("SecurityProtocol has been set to '" + ServicePointManager.SecurityProtocol.ToString() + "' by config params");
						}

						trace.WriteFine("Http client timeout set by 'ClientCallerHttpTimeout' param (in seconds): " + timeout);

						//set timeout value for http client (default is 100 seconds)
						if (!String.IsNullOrEmpty(timeout) && int.TryParse(timeout, out int timeoutSeconds))
						{
							trace.WriteFine("Http client timeout set to " + timeoutSeconds.ToString() + " seconds and overwrites the default of 100 seconds");
							httpClient.Timeout = new TimeSpan(0, 0, int.Parse(timeout));
						}

                    // .Result blocks until the reply arrives; an expired timeout surfaces as an
                    // AggregateException wrapping a cancellation. The reply is returned
                    // undisposed, and the caller disposes it.
                    using (var t = httpClient.PostAsync(serviceUrl, multipartContent))
                    {
                        HttpResponseMessage response = t.Result;
                        watch.Stop();
                        return response;
                    }
                }
			}
			catch (Exception ex)
			{
				watch.Stop();
				// Walks the inner-exception chain, giving e.g. "...failed for: <url>, time spent:
				// <elapsed>; One or more errors occurred.; A task was canceled."
				string msg = String.Format("ClientCaller.ExecuteHttpCall() failed for: {0}, time spent: {1}", serviceUrl, watch.Elapsed);
				trace.WriteError(msg, ex);
				StringBuilder msgError = new StringBuilder(msg);
				msgError.Append("; " +  ex.Message);
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
					trace.WriteError(" - inner exception: ", ex);
					msgError.Append("; " + ex.Message);
				}

				// Callers receive only this message text; the original exception objects are
				// written to the trace only.
				throw new Exception(msgError.ToString());
			}
		}

		/// <summary>
		/// Opens the store read-only and matches the subject distinguished name with validOnly
		/// false, so expired or unverified certificates also match. It returns the first match or
		/// null, and the store is closed before returning.
		/// </summary>
		public static X509Certificate2 FindSubjectNameInStore(string subjectName, StoreName name, StoreLocation location)
		{
			X509Store store = new X509Store(name, location);
			store.Open(OpenFlags.ReadOnly);
			X509Certificate2Collection certCol = store.Certificates.Find(
				X509FindType.FindBySubjectDistinguishedName,
				subjectName,
				false);
			store.Close();

			//found matching certificate in store
			return certCol.Count > 0 ? certCol[0] : null;
		}
	}

    /// <summary>
    /// HttpRequestExtensions, save information about timeout
    /// </summary>
    public static class HttpRequestExtensions
    {
        /// <summary>
        /// The key under which the timeout is kept in HttpRequestMessage.Properties.
        /// </summary>
        const string TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            // Storing null is allowed; GetTimeout then reads it back as null, and TimeoutHandler
            // falls back to DefaultTimeout.
            request.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            object value;
            // A TimeSpan? with a value is boxed as a plain TimeSpan, so this check matches stored
            // values, while null or other types give null.
            if (request.Properties.TryGetValue(TimeoutPropertyKey, out value) && value is TimeSpan)
                return (TimeSpan)value;

            return null;
        }
    }

    /// <summary>
    /// Limits each request to its own timeout or to DefaultTimeout and reports expiry as
    /// TimeoutException; as with any DelegatingHandler, its inner handler must be set before use.
    /// </summary>
    public class TimeoutHandler : DelegatingHandler
    {
        public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(100);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The token source lives only for this request and is null when the timeout is
            // infinite.
            using (var cts = GetCancellationTokenSource(request, cancellationToken))
            {
                try
                {
                    // With no timer, only the caller's token applies.
                    return await base.SendAsync(request, cts?.Token ?? cancellationToken);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    throw new TimeoutException();
                }
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A request marked with SetTimeout(30 seconds) gets 30 seconds; an unmarked request
            // gets DefaultTimeout, which starts at 100 seconds.
            var timeout = request.GetTimeout() ?? DefaultTimeout;

            if (timeout == Timeout.InfiniteTimeSpan)
                // No need to create a CTS if there's no timeout
                return null;

            // The linked token cancels when either the caller's token is cancelled or the timer
            // set below fires.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(timeout);

            return cts;
        }
    }

}
