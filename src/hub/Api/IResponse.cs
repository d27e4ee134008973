/*
 * Wraps a call's outcome as the HTTP status, a success flag, the Data and an IApiError for
 * failures.
 */
using System.Net;

namespace selbevia.hub.Api
{
    public interface IResponse<Res>
    {
        HttpStatusCode Status { get; }
        bool IsSuccessStatus { get; }

        Res Data { get; }

        IApiError Error { get; }
    }
}
