// Stand-in for the launcher's updater, updater-2.0.exe: does what the arguments that
// LauncherUpdater.Update passes ask for.
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace selbevia.hub.updater
{
    public static class Program
    {
        /// <summary>
        /// Arguments: --version, --versioninfo, --path, --currentdirectory and --exefile, each one
        /// argument of the form --name=value.
        /// </summary>
        public static int Main(string[] args)
        {
            var arguments = args.Select(a => Regex.Match(a, @"^--(\w+)=(.*)$"))
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

            // The package is a zip of the launcher's files, laid over the current ones.
            using (var archive = ZipFile.OpenRead(arguments["path"]))
            {
                foreach (var entry in archive.Entries.Where(e => e.Name != ""))
                {
                    var target = Path.Combine(arguments["currentdirectory"], entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
            File.WriteAllText(arguments["versioninfo"], arguments["version"]);

            Process.Start(new ProcessStartInfo(arguments["exefile"]) { UseShellExecute = false });
            return 0;
        }
    }
}
