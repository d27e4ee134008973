/*
 * Relaunches the running program elevated, passing "install" or "delete" as its argument, when the
 * current Windows user is not in the Administrators role. It then ends the current process. When
 * the process is already elevated, both entry points return without doing anything.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;

namespace selbevia.hub.Lib
{
    public class ExecuteUpdateAsAdmin
    {
        public static void ExecuteUpdate()
        {
            if (!IsAdmin())
            {
                ExecuteThisAsAdmin("install");
            }
        }
        public static void ExecuteDelete()
        {
            if (!IsAdmin())
            {
                ExecuteThisAsAdmin("delete");
            }
        }

        public static bool IsAdmin()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        private static void ExecuteThisAsAdmin(string arg)
        {
            
            // The entry assembly path may point to the .dll, so it is rewritten to the .exe next
            // to it that the shell can launch.
            var startInfo = new ProcessStartInfo
            {
                FileName = Assembly.GetEntryAssembly().Location.Replace(".dll", ".exe"),
                UseShellExecute = true,
                Verb = "runas",
                Arguments = arg,
            };
            // With UseShellExecute and the "runas" verb, Windows shows an elevation prompt. If the
            // user declines, Start throws and the Kill below is not reached.
            new Process { StartInfo = startInfo }.Start();
            // The current process ends at once, so callers never continue past ExecuteUpdate when
            // a relaunch happened.
            Process.GetCurrentProcess().Kill();
        }

    }
}
