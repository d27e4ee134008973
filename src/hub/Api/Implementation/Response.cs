/*
 * Immutable holder for an API reply's status code, decoded data and error.
 */
using System.Net;

namespace selbevia.hub.Api.Implementation
{
    public class Response<Res> : IResponse<Res>
    {
        private HttpStatusCode status;
        private Res data;
        private IApiError error;

        public HttpStatusCode Status => status;
        /// <summary>
        /// Only exactly 200 counts as success, so 201 or 204 report false here.
        /// </summary>
        public bool IsSuccessStatus => status == HttpStatusCode.OK;
        public Res Data => data;
        public IApiError Error => error;

        public Response(HttpStatusCode statusCode, Res data, IApiError error)
        {
            this.status = statusCode;
            this.data = data;
            this.error = error;
        }
    }
}
