/*
 * Builds ready-to-send request objects for the server's REST endpoints; nothing is sent here, and
 * callers run Request() on what comes back. The version, summary and launcher lookups use
 * ServerRequestJson, which throws when the server or the JSON fails. Both news calls use
 * ServerRequestJsonWithCache, which falls back to the cached reply stored under the same URL,
 * method and body. Subscribers returns the raw response of a POST, and every URL is made by string
 * concatenation on the configured server address.
 */
using System.Configuration;
using System.Data.SqlTypes;
using System.Net.Http;
using selbevia.hub.Api.Implementation;
using selbevia.hub.Lib.Dto;

namespace selbevia.hub.Api
{
    public class Api
    {
        public static readonly string SERVER_URL = ConfigurationManager.AppSettings["ServerUrl"];
        /// <summary>
        /// Plain concatenation, so ServerUrl needs a trailing slash; with one, the result is
        /// ServerUrl followed directly by api/rest/.
        /// </summary>
        public static readonly string API_URL = SERVER_URL + "api/rest/";
        public static readonly string API_NEWS_URL = API_URL;

        public static IRequest<INullable, SummaryVersionDto> GetSummary()
        {
            return new ServerRequestJson<INullable, SummaryVersionDto>( API_URL + "standalone/versions/summary/")
                .ForceServer()
                .Method(System.Net.Http.HttpMethod.Get);
        }

        public static IRequest<INullable, VersionDto> GetVersion(string version)
        {
            // The version is appended after a literal "v" without escaping, so "1.2.0" requests
            // standalone/versions/v1.2.0.
            return new ServerRequestJson<INullable, VersionDto>(API_URL + "standalone/versions/v" + version)
                .ForceServer()
                .Method(System.Net.Http.HttpMethod.Get);
        }

        public static IRequest<INullable, LauncherVersionDto> GetLauncherLatestVersion()
        {
            return new ServerRequestJson<INullable, LauncherVersionDto>(API_URL + "standalone/versions/launcher")
                .ForceServer()
                .Method(System.Net.Http.HttpMethod.Get);
        }

        public static IRequest<INullable, NewsSummariesResponseDto> GetNews()
        {
            // The two news calls differ only in their query strings, so each gets its own cache
            // key and its own cached fallback.
            return new ServerRequestJsonWithCache<INullable, NewsSummariesResponseDto>(API_NEWS_URL + "news/skillvalley?limit=3&offset=1")
                .Method(System.Net.Http.HttpMethod.Get);
        }

        public static IRequest<INullable, NewsSummariesResponseDto> GetFirstNews()
        {
            return new ServerRequestJsonWithCache<INullable, NewsSummariesResponseDto>(API_NEWS_URL + "news/skillvalley?limit=1")
                .Method(System.Net.Http.HttpMethod.Get);
        }

        /// <summary>
        /// Phone 0 and an empty email are sent as they are. Sent without a cache, so a refused or
        /// failed request throws.
        /// </summary>
        public static IRequest<SubscribeDto, HttpResponseMessage> Subscribers(long phone = 0, string email = "")
        {
            var body = new SubscribeDto{ email = email, phoneNumber = phone };
            return new ServerRequest<SubscribeDto>(API_NEWS_URL + "mailing/subscribers")
                .Body(body)
                .Method(System.Net.Http.HttpMethod.Post);
        }
    }
}
