/*
 * Sends one HTTP request through a static HttpClient and returns the raw HttpResponseMessage, and
 * the JSON request types reuse it for their network step. Only POST carries a body, serialized as
 * JSON. A non-success status becomes an exception built from the error JSON in the reply, so
 * callers of Request() get either a success response or a throw. ApiError is the type that error
 * JSON is read into, and the JSON wrappers also throw it with code -1.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace selbevia.hub.Api.Implementation
{
    public class ServerRequest<TReq> : RequestAbstract<TReq, HttpResponseMessage>
    {
        public ServerRequest(string url) : base(url)
        {
        }

        /// <summary>
        /// A static field of a generic class exists once per closed type, so
        /// ServerRequest&lt;INullable&gt; and ServerRequest&lt;SubscribeDto&gt; each hold their own
        /// client.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// All requests share one HttpClient. The response comes back to the caller, who is
        /// responsible for it.
        /// </summary>
        public override async Task<HttpResponseMessage> Request()
        {
            var message = GetMessage();

            var response = await httpClient.SendAsync(message);
            if (!response.IsSuccessStatusCode)
            {
                // ChooseException always throws, so the return below is reached only for success
                // codes.
                await ChooseException(response);
            }
            return response;
        }

        private HttpRequestMessage GetMessage()
        {
            var message = new HttpRequestMessage(method, new Uri(Url));

            // GET and other methods go out without content or an Accept header.
            if (method != HttpMethod.Post) return message;

            // A null body is sent as an empty JSON object, {}.
            var json = JsonConvert.SerializeObject(body != null? body : new { });
            message.Content = new StringContent(json, Encoding.UTF8, "application/json");
            message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return message;
        }

        private async Task ChooseException(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            // A reply body that deserializes to null, such as empty text, leads to the generic
            // exception instead of an HttpException.
            var err = JsonConvert.DeserializeObject<ApiError>(json);
            throw err != null ? new HttpException(err.StatusCode, err.Message) : new Exception("Необработанная ошибка");
        }
    }

    public class ApiError : Exception, IApiError
    {
        int statusCode;
        public int StatusCode => statusCode;

        public ApiError(int statusCode, string message) : base(message) { this.statusCode = statusCode; }
    }
}
