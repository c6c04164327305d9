/*
 * Tests WebClientImageHosting.UploadImage against a local ASP.NET app with two PUT endpoints: one
 * records the request's content type and body, the other answers 507 with a JSON error. The first
 * upload must arrive as JPEG with the bytes unchanged; the second must throw a WebException whose
 * message includes the server's message text.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MELSAVEL.WebAPI;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace MELSAVEL.Tests
{
    public class WebApiTests
    {
        [Fact]
        public async Task UploadImage_PutsTheBytesAsJpeg_AndAFailureCarriesTheServersMessage()
        {
            string contentType = null;
            byte[] received = null;
            var app = WebApplication.CreateBuilder().Build();
            app.Urls.Add("http://127.0.0.1:0");
            // The handler stores what it receives in these locals, which the test reads once
            // UploadImage has returned.
            app.MapPut("/images/ok.jpg", async context =>
            {
                contentType = context.Request.ContentType;
                using var body = new MemoryStream();
                await context.Request.Body.CopyToAsync(body);
                received = body.ToArray();
            });
            app.MapPut("/images/full.jpg", context =>
            {
                // A failing status with a JSON body whose message field should show up in the
                // thrown exception.
                context.Response.StatusCode = 507;
                return context.Response.WriteAsync("{\"errorCode\":\"storageFull\",\"message\":\"No space left\"}");
            });
            await app.StartAsync();
            var url = app.Urls.First();

            try
            {
                WebClientImageHosting.Current.UploadImage(url + "/images/ok.jpg", new byte[] { 1, 2, 3 });
                Assert.Equal("image/jpeg", contentType);
                Assert.Equal(new byte[] { 1, 2, 3 }, received);

                var error = Assert.Throws<WebException>(() => WebClientImageHosting.Current.UploadImage(url + "/images/full.jpg", new byte[] { 4 }));
                Assert.Contains("Unable to upload image.", error.Message);
                Assert.Contains("Error message: 'No space left'", error.Message);
            }
            finally
            {
                // Runs in finally so the server stops even when an assertion fails.
                await app.StopAsync();
            }
        }
    }
}
