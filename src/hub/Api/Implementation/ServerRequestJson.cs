/*
 * Runs a ServerRequest with the same URL, method and body, then deserializes the reply into TRes.
 * HTTP errors propagate from ServerRequest, and a reply that decodes to null, such as an empty
 * body or the literal null, throws ApiError with code -1.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace selbevia.hub.Api.Implementation
{
    public class ServerRequestJson<TReq, TRes> : RequestAbstract<TReq, TRes>
    {
        public ServerRequestJson(string url) : base(url)
        {
        }

        public override async Task<TRes> Request()
        {
            var request = new ServerRequest<TReq>(Url);
            var response = await request.Method(method).Body(body).Request();
            var json = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<TRes>(json);
            if (result == null)
            {
                throw new ApiError(-1, "Неверно десериализовался json");
            }

            return result;
        }
    }
}
