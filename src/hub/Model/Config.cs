/*
 * A serializable settings object whose only data is the installation path.
 */
using Newtonsoft.Json;
using System;

namespace selbevia.hub.Model
{
    [Serializable]
    public class Config
    {
        public string? pathInstall;

        public Config() { }
    }
}
