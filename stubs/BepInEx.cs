// Stand-in for BepInEx, the plug-in loader: a plain stand-in with only what the plug-in uses, not the loader.
using System;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; private set; }

        // BepInEx names the plug-in's log source after the name in its BepInPlugin attribute.
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(this.GetType(), typeof(BepInPlugin));
            this.Logger = new ManualLogSource(info.Name);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name { get; private set; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.Name = Name;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID, string MinimumDependencyVersion)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public BepInProcess(string ProcessName)
        {
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; private set; }

        public ManualLogSource(string sourceName)
        {
            this.SourceName = sourceName;
        }
    }
}
