/*
 * Holds one HttpClient aimed at the configured site URL, sending Basic credentials and the
 * terminal's two-letter UI language on every request. Blocking GET, POST, PUT and DELETE helpers
 * return the raw response for the caller to check. Headers are fixed at construction, so a changed
 * URL or login needs a new instance.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Resto.Front.Api;
using Data.DTO.Core;
using MELSAVEL.WebAPI.Exceptions;

namespace MELSAVEL.WebAPI
{
    public class WebMelsavelBase
    {
        private readonly HttpClient _httpClient;
        private readonly MELSAVELData _melsavelData;
        /// <summary>
        /// This initializer runs before the constructor body, so the plugin context must already be
        /// available; a Russian culture, for example, yields "ru".
        /// </summary>
        private readonly string _currentLocalization = PluginContext.Operations.GetHostTerminalSettings().Culture.TwoLetterISOLanguageName;

        public WebMelsavelBase(MELSAVELData melsavelData)
        {
            _melsavelData = melsavelData;

            var clientBaseUrl = _melsavelData.Url;

            if(clientBaseUrl.Last() != '/')
                clientBaseUrl += "/";

            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(clientBaseUrl)
            };

            _httpClient.DefaultRequestHeaders.Authorization = GetAuthHeaderValue();
            _httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_currentLocalization));
        }

        public void LogRequestInfo(string source, string requestBody, HttpResponseMessage responseMessage)
        {
            var responseBody = responseMessage.Content.ReadAsStringAsync().Result;

            PluginContext.Log.Info($"[{source}] - " +
                                   $"Request url: '{responseMessage.RequestMessage.Method} {responseMessage.RequestMessage.RequestUri}'. " +
                                   $"RequestContent: '{requestBody}'. " +
                                   $"ResponseContent: '{responseBody}'.");
        }

        public HttpResponseMessage DeleteRequest(string endpoint)
        {
            return _httpClient.DeleteAsync(endpoint).Result;
        }

        public HttpResponseMessage GetRequest(string endpoint)
        {
            try
            {
                // Result wraps transport failures in an AggregateException. Only GET converts them
                // into UserDefinedException; the other verbs let the AggregateException propagate.
                return _httpClient.GetAsync(endpoint).Result;
            }
            catch (AggregateException ex)
            {
                throw new UserDefinedException("Сайт недоступен. Отмените пречек, если он был, и попробуйте снова", ex.InnerException);
            }
        }

        public HttpResponseMessage PostRequest(string endpoint, string jsonContent)
        {
            StringContent content = null;

            // A null or empty JSON string sends the POST with no body.
            if (!string.IsNullOrEmpty(jsonContent))
            {
                content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            }

            return _httpClient.PostAsync(endpoint, content).Result;
        }

        public HttpResponseMessage PutRequest(string endpoint, string jsonContent)
        {
            var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            return _httpClient.PutAsync(endpoint, content).Result;
        }

        private AuthenticationHeaderValue GetAuthHeaderValue()
        {
            // Login "u" and password "p" give "u:p", which encodes as "dTpw". Encoding.ASCII turns
            // any non-ASCII character into "?".
            var userPassData = _melsavelData.Login + ":" + _melsavelData.Password;
            var token = Convert.ToBase64String(Encoding.ASCII.GetBytes(userPassData));

            return new AuthenticationHeaderValue("Basic", token);
        }
    }
}
