/*
 * Sends form-encoded parameters by POST to a given URL and returns the response body as a string,
 * turning JSON error replies into readable exceptions. NewTokens builds and writes the request
 * body, then hands the request to Reply. Reply returns the success body; on a WebException that
 * carries a JSON body, it reads the status, code and message fields and throws an exception built
 * from them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CB_Email_3._3.Office
{
    class HttpWrapper
    {
        internal static string NewTokens(string url, IDictionary<string, string> parameters)
        {
            // This sets TLS 1.2 process-wide through ServicePointManager, so it also applies to
            // every later connection the process opens.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Each pair becomes key=value and the pairs are joined with '&', e.g. {a:1, b:2} gives
            // "a=1&b=2"; keys and values go in as given, so the caller must pass them already
            // URL-encoded.
            byte[] data = UTF8Encoding.UTF8.GetBytes(String.Join("&", parameters.Select(kvp => kvp.Key + "=" + kvp.Value)));
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, not the character count, and it must be set
            // before GetRequestStream is called.
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            return Reply(request);
        }

        internal static string Reply(HttpWebRequest request)
        {
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Only errors with a JSON body are translated; a failure with no response, such as
                // a connection error, or a non-JSON body is rethrown unchanged.
                if (null == ex.Response || "application/json" != ex.Response.ContentType)
                {
                    throw;
                }
                else
                {
                    JToken reply;
                    try
                    {
                        using (Stream stream = ex.Response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                reply = JObject.Parse(reader.ReadToEnd());
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If the error body cannot be read or parsed, the original WebException is
                        // thrown instead of the parse error.
                        throw ex;
                    }
                    // A missing status field converts to 0, so a JSON body without a status also
                    // rethrows the original WebException.
                    int status = System.Convert.ToInt32(reply["status"]);
                    if (0 == status)
                    {
                        throw;
                    }
                    string code = System.Convert.ToString(reply["code"]);
                    string message = System.Convert.ToString(reply["message"]);
                    // For example, status 401, code "InvalidAuth" and message "bad token" give
                    // "Office 365 error: (401) InvalidAuth: bad token".
                    throw new Exception("Office 365 error: (" + status + ") " + code + ": " + message);
                }
            }
        }
    }
}
