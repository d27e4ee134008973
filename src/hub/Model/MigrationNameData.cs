/*
 * If the current install folder still contains a data folder under an older name, the current
 * version is removed through the version manager.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace selbevia.hub.Model
{
    internal class MigrationNameData
    {
        public async Task TryMigrationVersion()
        {
            if (Directory.Exists(Path.Combine(VersionManager.Instance.CurrentVersion.path, "DralaRio Standalone_Data")))
            {
                await VersionManager.Instance.Delete();
            }
        }
    }
}
