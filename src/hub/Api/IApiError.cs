/*
 * Describes an API failure as an HTTP-style status code plus a message.
 */
namespace selbevia.hub.Api
{
    public interface IApiError
    {
        int StatusCode { get; }
        string Message { get; }
    }
}
