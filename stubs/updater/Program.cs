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
        /// Arguments: --version, --versioninfo, --path, --currentdirectory and --exefile, each as
        /// --name=value. LauncherUpdater joins them with spaces and no quotes, so a value runs up
        /// to the next " --".
        /// </summary>
        public static int Main(string[] args)
        {
            var arguments = Regex.Matches(string.Join(" ", args), @"--(\w+)=(.*?)(?= --\w+=|$)")
                .Cast<Match>()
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
