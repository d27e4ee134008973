/*
 * Formats an exception for display, adding the HTTP status code for an HttpException, the type
 * ServerRequest throws for failed replies.
 */
using System;
using System.Web;

namespace selbevia.hub.Lib.Extentions
{
    internal static class ExceptionExtention
    {
        public static string ToFormatString(this Exception ex)
        {
            if (ex is HttpException e) return $"code: {e.GetHttpCode()}, message: {ex.Message}";
            return ex.Message;
        }
    }
}
