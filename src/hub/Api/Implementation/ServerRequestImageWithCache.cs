/*
 * Downloads an image, decodes it into a frozen BitmapImage and saves it to the cache under the
 * request's key without waiting. If the download fails with an HttpRequestException, including a
 * non-success status from EnsureSuccessStatusCode, the cached image for the same key is returned
 * instead. Other failures, such as an image that cannot be decoded, are not caught here.
 */
using System.Data.SqlTypes;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using selbevia.hub.Lib.Extentions;

namespace selbevia.hub.Api.Implementation
{
    public class ServerRequestImageWithCache : RequestAbstract<INullable, BitmapImage>
    {
        public ServerRequestImageWithCache(string url) : base(url)
        {
        }

        public override async Task<BitmapImage> Request()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    using (var response = await client.GetAsync(Url))
                    {
                        response.EnsureSuccessStatusCode();
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            var img = new BitmapImage();
                            img.BeginInit();
                            img.StreamSource = stream;
                            // OnLoad makes EndInit read the whole stream, so the image stays valid
                            // after the using block disposes it; Freeze then lets other threads
                            // use the image.
                            img.CacheOption = BitmapCacheOption.OnLoad;
                            img.EndInit();
                            img.Freeze();

                            Cache.SetCacheImage(GetKey(), img).Forget();
                            return img;
                        }
                    }
                }
            }
            catch (HttpRequestException)
            {
                return await Cache.GetCacheImage(GetKey());
            }
        }
    }
}
