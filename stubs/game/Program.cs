// Stand-in for the game that VersionManager.Play starts: records that it started, then exits.
using System;
using System.IO;

namespace selbevia.hub.game
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt"),
                $"{DateTime.Now:O} {string.Join(" ", args)}{Environment.NewLine}");
            return 0;
        }
    }
}
