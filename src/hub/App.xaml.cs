using System.Windows;

namespace selbevia.hub
{
    public partial class App : Application
    {
        public App()
        {
            // Serves the embedded assemblies, as the weaver's module initializer did.
            Costura.AssemblyLoader.Attach();
        }
    }
}
