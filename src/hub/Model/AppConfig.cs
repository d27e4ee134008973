/*
 * Keeps the application settings as JSON in a ".config" file under the app data folder, through
 * one shared instance created on first access. GetConfig returns the cached settings when present,
 * otherwise reads the file, and falls back to a default install path when reading or parsing
 * fails. SaveConfig raises a flag while it writes, and GetConfig waits for that flag to clear
 * before it looks at the cache or the file.
 */
using Newtonsoft.Json;
using System.IO;
using System.Threading.Tasks;
using selbevia.hub.Lib.Extentions;
using System;

namespace selbevia.hub.Model
{
    public class AppConfig
    {
        private static AppConfig? _instance;
        public static AppConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AppConfig();
                }
                return _instance;
            }
        }
        private string pathConfig => Path.Combine(SystemHelper.PathAppData, ".config");

        /// <summary>
        /// Cache filled by a successful GetConfig read or by SaveConfig; until then it stays null.
        /// </summary>
        private Config? config;

        public Config? Config
        {
            get
            {
                return config;
            }
        }
        
        public async Task<Config> GetConfig()
        {
            await ETask.WaitWhile(() => locker);
            if (config != null)
                return config;

            try
            {
                using(var stream = new StreamReader(pathConfig))
                {
                    config = JsonConvert.DeserializeObject<Config>(await stream.ReadToEndAsync());
                }
                return config;
            }
            catch
            {
                // The default is returned but not cached, so the next call tries the file again.
                return defaultConfig;
            }

        }

        public async Task SaveConfig(Config config)
        {
            locker = true;
            try
            {
                using (var stream = new StreamWriter(pathConfig, false))
                {
                    await stream.WriteAsync(JsonConvert.SerializeObject(config));
                }
            }
            finally
            {
                // This runs in finally, so the cache takes the new settings even when writing the
                // file throws.
                this.config = config;
                locker = false;
            }
        }

        private bool locker;
        private Config defaultConfig = new Config()
        {
            pathInstall = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SyvaRex")
        };
    }
}
