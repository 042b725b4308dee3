// Stand-in for the BepInEx loader: only the members that the plug-in and the example call.
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    public class PluginInfo
    {
        public string Location { get; internal set; }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        // The path of the plug-in's DLL.
        public PluginInfo Info => new PluginInfo { Location = GetType().Assembly.Location };
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        internal ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info   :{sourceName}] {data}");
        }

        public void LogError(object data)
        {
            Console.WriteLine($"[Error  :{sourceName}] {data}");
        }
    }

    public static class Logger
    {
        /// <summary>
        /// This stub only creates the source, which writes to the console; BepInEx also adds it to
        /// Logger.Sources for its listeners.
        /// </summary>
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            return new ManualLogSource(sourceName);
        }
    }
}
