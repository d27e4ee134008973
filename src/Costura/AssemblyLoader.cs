/*
 * Resolves assemblies the runtime cannot find by serving copies embedded as manifest resources in
 * the executing assembly. Attach hooks ResolveAssembly onto the current domain's AssemblyResolve
 * event. Each request is checked first against a cache of earlier misses, then against assemblies
 * already loaded, then against the static name-to-resource tables. Resources whose names end in
 * ".compressed" are inflated before loading, and assemblies with a matching symbols entry are
 * loaded together with their PDB bytes. The tables are filled once in the static constructor and
 * only read afterwards, while the miss cache is shared across threads under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on any thread that triggers a
        /// load.
        /// </summary>
        static object nullCacheLock = new object();
        /// <summary>
        /// Holds the full requested names, as passed in ResolveEventArgs.Name, that no source could
        /// supply; only the presence of a key matters, since the bool value is never read.
        /// </summary>
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a lowercase short name, prefixed with "culture." for satellite assemblies, to the
        /// manifest resource holding that assembly.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same keys as assemblyNames but points at symbol files; only names present here
        /// get their PDB loaded alongside the assembly.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        /// <summary>
        /// Keys must be lowercase because ReadFromEmbeddedResources lowercases the requested name
        /// before lookup, and Add throws on a duplicate key, so each name can appear once per
        /// table.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
			symbolNames.Add("costura", "costura.costura.pdb.compressed");
            assemblyNames.Add("", "costura.dll");
            assemblyNames.Add("downloader", "costura.downloader.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            assemblyNames.Add("sharpvectors.converters.wpf", "costura.sharpvectors.converters.wpf.dll.compressed");
            assemblyNames.Add("sharpvectors.core", "costura.sharpvectors.core.dll.compressed");
            assemblyNames.Add("sharpvectors.css", "costura.sharpvectors.css.dll.compressed");
            assemblyNames.Add("sharpvectors.dom", "costura.sharpvectors.dom.dll.compressed");
            assemblyNames.Add("sharpvectors.model", "costura.sharpvectors.model.dll.compressed");
            assemblyNames.Add("sharpvectors.rendering.wpf", "costura.sharpvectors.rendering.wpf.dll.compressed");
            assemblyNames.Add("sharpvectors.runtime.wpf", "costura.sharpvectors.runtime.wpf.dll.compressed");
            assemblyNames.Add("system.diagnostics.diagnosticsource", "costura.system.diagnostics.diagnosticsource.dll.compressed");
            assemblyNames.Add("wpfanimatedgif", "costura.wpfanimatedgif.dll.compressed");
			symbolNames.Add("wpfanimatedgif", "costura.wpfanimatedgif.pdb.compressed");
            assemblyNames.Add("xamlcss", "costura.xamlcss.dll.compressed");
            assemblyNames.Add("xamlcss.wpf", "costura.xamlcss.wpf.dll.compressed");
        }
		
        /// <summary>
        /// Gives a null culture the same string as the invariant culture's Name, so a request
        /// without a culture compares equal to a loaded culture-neutral assembly.
        /// </summary>
        static string CultureToString(System.Globalization.CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Scans every assembly already loaded in the domain and returns the first whose simple
        /// name and culture match case-insensitively. Version and public key token are ignored, so
        /// a differently versioned copy already loaded satisfies the request. Returns null when
        /// nothing matches.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies in 81920-byte chunks until Read returns 0 at end of stream; a short read just
        /// writes fewer bytes, so chunk sizes need not line up.
        /// </summary>
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// For names ending in ".compressed" the resource is inflated with DeflateStream into a
        /// MemoryStream, which is rewound to position 0 before return. The resource and deflate
        /// streams are disposed here, while the returned stream belongs to the caller. Other names
        /// return the raw resource stream, which GetManifestResourceStream gives as null when no
        /// resource has that name.
        /// </summary>
        static Stream LoadStream(string fullName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            if (fullName.EndsWith(".compressed"))
            {
                using (var gzipStream = executingAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(gzipStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(deflateStream, memStream);
                    memStream.Position = 0;

                    return memStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Returns null when the key has no table entry, which callers treat as "not embedded".
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            if (resourceNames.TryGetValue(name, out var resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so it needs a stream that reports its length.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Builds the table key. A request named "XamlCSS.Wpf" with no culture gives the key
            // "xamlcss.wpf", which is found as costura.xamlcss.wpf.dll.compressed. With culture
            // "de" the key becomes "de.xamlcss.wpf", which has no entry, so null is returned. Only
            // the short name is lowercased, not the culture prefix.
            var assemblyShortName = requestedAssemblyName.Name.ToLowerInvariant();

            var cultureName = requestedAssemblyName.CultureInfo?.Name;
            if (!string.IsNullOrEmpty(cultureName))
            {
                assemblyShortName = cultureName + "." + assemblyShortName;
            }

            byte[] assemblyData;

            // A null stream is allowed by using here and means the assembly is not embedded.
            using (var assemblyStream = LoadStream(assemblyNames, assemblyShortName))
            {
                if (assemblyStream == null)
                {
                    return null;
                }

                assemblyData = ReadStream(assemblyStream);
            }

            // The symbols lookup uses the same key. When it finds an entry, the PDB bytes are
            // passed to Assembly.Load along with the image; otherwise the image is loaded alone.
            using (var pdbStream = LoadStream(symbolNames, assemblyShortName))
            {
                if (pdbStream != null)
                {
                    var pdbRawData = ReadStream(pdbStream);
                    return Assembly.Load(assemblyData, pdbRawData);
                }
            }

            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// Stays 0 until Attach first runs, then becomes 1; it is swapped atomically so concurrent
        /// Attach calls subscribe only once.
        /// </summary>
        static int isAttached;
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // A name that failed before is answered with null at once, skipping the domain scan
            // and the resource lookup.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);

            // Checked before the embedded tables so an assembly already in the domain is reused
            // instead of being loaded a second time from bytes.
            var assembly = ReadExistingAssembly(requestedAssemblyName);
            if (assembly != null)
            {
                return assembly;
            }

            assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            // The lock is released between the earlier check and this write, so two threads may
            // both miss on the same name; the indexer overwrites rather than throwing as Add
            // would.
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }

                // Only requests flagged Retargetable get a further attempt through the normal
                // Assembly.Load by name; every other miss returns null.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }

        /// <summary>
        /// Interlocked.Exchange returns the previous flag: the first call sees 0 and subscribes,
        /// and every later call sees 1 and returns. The handler runs only when normal probing fails
        /// to find an assembly, so Attach has to run before the first reference to an embedded
        /// assembly is resolved.
        /// </summary>
        public static void Attach()
        {
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            var appDomain = AppDomain.CurrentDomain;
            appDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
