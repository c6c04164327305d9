/*
 * Lazily created single instance that uploads raw bytes as JPEG with an HTTP PUT to a full URL
 * supplied by the caller. It uses its own HttpClient with no base address or authorization header.
 * A non-success status is reported through WebClientHelper.ThrowWebException.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace MELSAVEL.WebAPI
{
    public class WebClientImageHosting
    {
        private readonly HttpClient _httpClient;

        private static WebClientImageHosting _instance;

        public static WebClientImageHosting Current => _instance ?? (_instance = new WebClientImageHosting());

        private WebClientImageHosting()
        {
            _httpClient = new HttpClient();
        }

        public void UploadImage(string url, byte[] image)
        {
            var content = new ByteArrayContent(image);
            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            // Blocks until the upload finishes; a transport failure surfaces as an
            // AggregateException rather than a WebException.
            var responseMessage = _httpClient.PutAsync(url, content).Result;
            if (!responseMessage.IsSuccessStatusCode)
                WebClientHelper.ThrowWebException("Unable to upload image.", responseMessage, string.Empty);
        }
    }
}
