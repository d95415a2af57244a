/*
 * Turns a numeric message id into text from a resource manager, in a culture chosen once from the
 * ClientParam configuration section and cached for later calls. Lookup and formatting errors never
 * escape; they yield either the unformatted resource text or an error message that names the id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlraVia.Cafe.Util;
using System.Resources;
using System.Globalization;
using System.Configuration;
using System.Collections;

namespace AlraVia.Cafe.Util
{
    public class Common
    {
        /// <summary>
        /// Null until the first call, and stays null if the configured name is not a valid culture;
        /// GetString then uses the current UI culture, and the setting is read again on the next
        /// call.
        /// </summary>
        private static CultureInfo cultureInfo = null;

        private Common() {}

        public static string GetLocalizedMessage(int msgId, ResourceManager resourceManager, params object[] args)
        {
            // Just handle culture setting once during lifetime of application
            if (cultureInfo == null)
            {
                // Read culture directly from config file because it is available from TCPClient.*.exe.Config file only
                // Other parameters are still read via Parameter.cs

                // Get language setting
                string language = "";
                try
                {
                    IDictionary clientSettings = (IDictionary)ConfigurationManager.GetSection("ClientParam");
                    // A missing section or key leaves language null or empty, which falls back to
                    // English below.
                    language = (string)clientSettings["Language"];
                }
                catch (ConfigurationException)
                {
                }
                catch (Exception)
                {
                }

                if (language == null || language == "")
                    language = "en";

                try
                {
                    if (language != null && language != "")
                    {
                        cultureInfo = new CultureInfo(language);
                    }
                    else
                    {
                        cultureInfo = CultureInfo.CurrentCulture;
                    }
                }
                catch (Exception)
                {
                    cultureInfo = null;
                }
            }

            StringBuilder assembledMessage = new StringBuilder();

            string safetyString = null;
            string safetyString2 = "";
            try
            {
                string lid = msgId.ToString();
                // Five-digit ids are looked up under six characters with a leading zero, so 12345
                // becomes "012345", while 1234 stays "1234".
                if (lid.Length == 5)
                {
                    lid = "0" + lid;
                }
                safetyString = resourceManager.GetString(lid, cultureInfo);
            }
            catch (NullReferenceException)
            {
                safetyString = null;
                // A null resourceManager ends up here.
                safetyString2 = "No Resource Manager specified!";
            }
            catch (Exception ex)
            {
                safetyString = null;
                safetyString2 = ex.Message;
            }

            if (safetyString != null)
            {
                try
                {
                    if (args != null)
                    {
                        assembledMessage.AppendFormat(safetyString, args);
                    }
                    else
                    {
                        assembledMessage.Append(safetyString);
                    }
                }
                catch (FormatException)
                {
                    // If the resource text's placeholders do not fit args, the raw text is used
                    // instead of a partly formatted one.
                    assembledMessage.Remove(0, assembledMessage.Length);
                    assembledMessage.Append(safetyString);
                }
            }
            else
            {
                // Example: id 12345 with no resource entry gives "MESSAGE COULD NOT BE RETRIEVED!
                // MSGID = '12345' ", followed by the exception text when the lookup threw.
                assembledMessage.AppendFormat("MESSAGE COULD NOT BE RETRIEVED! MSGID = '{0}' {1}", msgId, safetyString2);
            }

            return assembledMessage.ToString();
        }
    }
}
