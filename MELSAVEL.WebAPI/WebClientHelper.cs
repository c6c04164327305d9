/*
 * Builds and throws a WebException describing a failed HTTP response. The message holds the
 * caller's text, followed by the server's error message when one can be parsed from the JSON body.
 * The method never returns normally, so callers invoke it only after a failed status check.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using Data.DTO.WebApi;
using Newtonsoft.Json;

namespace MELSAVEL.WebAPI
{
    public static class WebClientHelper
    {
        public static void ThrowWebException(string message, HttpResponseMessage response, string sourceData, ResponseErrorDto responseError = null)
        {
            // A responseError passed in by the caller is used as is, and the response body is then
            // not read.
            if (responseError == null)
            {
                // Blocks on the body read; a body that is empty or not JSON yields no server
                // message.
                try
                {
                    responseError = JsonConvert.DeserializeObject<ResponseErrorDto>(response.Content.ReadAsStringAsync().Result);
                }
                catch (JsonException)
                {
                }
            }

            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(message);
            if (responseError != null)
            {
                stringBuilder.AppendLine($"Error message: '{responseError.Message}'");
            }

            // Only the assembled text is carried; the status code and response object are not
            // attached to the exception.
            throw new WebException(stringBuilder.ToString());
        }
    }
}
