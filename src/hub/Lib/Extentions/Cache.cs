/*
 * Stores server answers as text files and images as PNG files under a "cache" folder in the local
 * application data folder. Each file is named by the uppercase hex of the SHA-256 of the UTF-8
 * key, and images add ".png", so a text entry and an image can share a key. The setters create the
 * folder before writing. The getters return "" or null when no file exists. Image work runs on the
 * thread pool, and loaded images are frozen so they can be used from another thread.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace selbevia.hub.Lib.Extentions
{
    /// <summary>
    /// Keeps the last answers of the server in files under the local application data folder,
    /// named from a hash of the request key.
    /// </summary>
    public static class Cache
    {
        private static string PathCache => Path.Combine(SystemHelper.PathLocalAppData, "cache");

        public static async Task SetCache(string key, string json)
        {
            Directory.CreateDirectory(PathCache);
            // The false argument opens the file for overwriting, so a second SetCache for the same
            // key replaces the earlier answer instead of appending to it.
            using (var stream = new StreamWriter(GetPath(key), false))
            {
                await stream.WriteAsync(json);
            }
        }

        /// <summary>
        /// Gives "" when nothing is cached for the key.
        /// </summary>
        public static async Task<string> GetCache(string key)
        {
            if (!File.Exists(GetPath(key)))
            {
                return "";
            }
            using (var stream = new StreamReader(GetPath(key)))
            {
                return await stream.ReadToEndAsync();
            }
        }

        public static Task SetCacheImage(string key, BitmapImage image)
        {
            return Task.Run(() =>
            {
                Directory.CreateDirectory(PathCache);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                using (var stream = File.Create(GetPath(key) + ".png"))
                {
                    encoder.Save(stream);
                }
            });
        }

        /// <summary>
        /// Gives null when no image is cached for the key.
        /// </summary>
        public static Task<BitmapImage> GetCacheImage(string key)
        {
            return Task.Run(() =>
            {
                var path = GetPath(key) + ".png";
                if (!File.Exists(path))
                {
                    return null;
                }
                var img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new Uri(path);
                // OnLoad reads the whole file during EndInit and then releases it, so a later
                // SetCacheImage can overwrite the same file.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                // A frozen image can be used on the UI thread even though it was built on a pool
                // thread.
                img.Freeze();
                return img;
            });
        }

        private static string GetPath(string key)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                // The 32-byte hash prints as dash-separated pairs, and removing the dashes leaves
                // a 64-character uppercase hex name that is safe to use as a file name for any
                // key.
                return Path.Combine(PathCache, BitConverter.ToString(hash).Replace("-", ""));
            }
        }
    }
}
