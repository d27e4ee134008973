/*
 * Fetches JSON from the server, stores the raw text in the cache under GetKey without waiting, and
 * then deserializes it into TRes. On any exception from the request, the cached text for the same
 * key is used instead. Errors from reading the cache are not caught.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using selbevia.hub.Lib.Extentions;

namespace selbevia.hub.Api.Implementation
{
    public class ServerRequestJsonWithCache<TReq, TRes> : RequestAbstract<TReq, TRes>
    {
        public ServerRequestJsonWithCache(string url) : base(url)
        {
        }

        public override async Task<TRes> Request()
        {
            var json = "";
            try
            {
                json = await RequestServer();
                Cache.SetCache(GetKey(), json).Forget();
            }
            catch (Exception)
            {
                json = await Cache.GetCache(GetKey());
            }

            var result = JsonConvert.DeserializeObject<TRes>(json);
            // Empty text returns default TRes rather than throwing; any other text that decodes to
            // null throws ApiError -1.
            if (result == null && json != "")
            {
                throw new ApiError(-1, "Неверно десериализовался json");
            }

            return result;
        }

        private async Task<string> RequestServer()
        {
            var request = new ServerRequest<TReq>(Url);
            var response = await request.Method(this.method).Body(this.body).Request();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
