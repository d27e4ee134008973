/*
 * Describes a chainable request from Req to Res: Body, ForceServer and Method return the request
 * for further setup, and Request runs it asynchronously.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace selbevia.hub.Api
{
    public interface IRequest<Req, Res>
    {
        string Url { get; }
        IRequest<Req, Res> Body(Req body);
        IRequest<Req, Res> ForceServer();
        IRequest<Req, Res> Method(HttpMethod method);
        Task<Res> Request();
        string GetKey();
    }
}
