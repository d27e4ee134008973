/*
 * Shared base for the request types: it stores the URL, body, HTTP method and a force flag, and
 * its fluent setters return the same instance so calls can be chained. Sending is left to each
 * subclass's Request(), and GetKey turns the current settings into a cache key.
 */
using Newtonsoft.Json;
using System.Data.SqlTypes;
using System.Net.Http;
using System.Threading.Tasks;

namespace selbevia.hub.Api.Implementation
{
    public abstract class RequestAbstract<Req, Res> : IRequest<Req, Res>
    {
        private string _url;
        private bool _forceServer;
        private Req _body;
        private HttpMethod _method;

        public abstract Task<Res> Request();

        public string Url => _url;
        protected bool forceServer => _forceServer;
        protected Req body => _body;
        /// <summary>
        /// Falls back to GET when Method was never called.
        /// </summary>
        protected HttpMethod method => _method ?? HttpMethod.Get;

        public RequestAbstract(string url)
        {
            _url = url;
        }

        public IRequest<Req, Res> Body(Req body)
        {
            _body = body;
            return this;
        }

        public IRequest<Req, Res> ForceServer()
        {
            _forceServer = true;
            return this;
        }

        public IRequest<Req, Res> Method(HttpMethod method)
        {
            _method = method;
            return this;
        }

        public string GetKey()
        {
            // The body is serialized first and nested as a string, so requests with equal URL,
            // method name and body JSON produce the same key.
            var t = new { body = JsonConvert.SerializeObject(body), _url, method = method.Method };
            return JsonConvert.SerializeObject(t);
        }
    }
}
