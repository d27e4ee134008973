/*
 * DTOs for the version and launcher JSON replies, plus a record of a locally installed version.
 */
using System.IO;

namespace selbevia.hub.Lib.Dto
{
    public class InstalledVersionDto
    {
        public VersionDto version;
        public string path;
        public string nameExe;
        /// <summary>
        /// Null parts become empty strings so Path.Combine does not throw; path C:\Games with
        /// nameExe app.exe checks C:\Games\app.exe.
        /// </summary>
        public bool Exist { get => File.Exists(Path.Combine(path ?? "", nameExe ?? "")); }
    }

    public class LauncherVersionDto
    {
        public string latest;
        public string[] files;
    }

    public class SummaryVersionDto
    {
        public string latest;
    }

    public class VersionDto
    {
        public string name;
        public string notes;
        public string status;
        public string minimalLauncherVersion;
        public string[] files;
        
        /// <summary>
        /// Versions compare by name alone and null-safely: two nulls are equal, and so are a null
        /// reference and a version whose name is null.
        /// </summary>
        public static bool operator ==(VersionDto left, VersionDto right) => left?.name == right?.name;
        public static bool operator !=(VersionDto left, VersionDto right) => left?.name != right?.name;
    }
}
