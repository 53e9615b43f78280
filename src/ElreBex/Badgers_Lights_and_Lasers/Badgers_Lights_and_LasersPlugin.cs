/*
 * Loads the mod when BepInEx starts it inside h3vr.exe. Awake publishes the plugin's logger
 * statically, then applies every Harmony patch in this assembly. It then registers the plugin
 * folder with OtherLoader so the listed asset bundles are loaded from there. The BepInDependency
 * attribute makes BepInEx load OtherLoader first, which the RegisterDirectLoad call relies on.
 */
using System.ComponentModel;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace ElreBex.Badgers_Lights_and_Lasers
{
    [BepInDependency("h3vr.otherloader", "1.3.0")]
    [BepInPlugin("ElreBex.Badgers_Lights_and_Lasers", "Badgers_Lights_and_Lasers", "1.4.4")]
    [BepInProcess("h3vr.exe")]
    [Description("Built with MeatKit")]
    public class Badgers_Lights_and_LasersPlugin : BaseUnityPlugin
    {
        // Get absolute path to the running BepInEx plugin directory
        private static readonly string BasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Null until Awake runs; static so other code in the assembly can log without a reference
        /// to the plugin.
        /// </summary>
        internal static BepInEx.Logging.ManualLogSource Logger;

        private void Awake()
        {
            Logger = base.Logger;
            LoadAssets();
        }

        private void LoadAssets() {
            // Registers all Harmony patches in the project
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly(), "ElreBex.Badgers_Lights_and_Lasers");

            // BasePath comes from this DLL's location, so the bundles are looked up in the folder
            // the plugin is installed in.
            OtherLoader.OtherLoader.RegisterDirectLoad(
                BasePath,
                "ElreBex.Badgers_Lights_and_Lasers",
                "", // no AssetBundle file name prefix
                "h3vr.elrebex.badgerspressurepads,h3vr.elrebex.lightsandlaserscategories",
                "h3vr.elrebex.badgerslights,h3vr.elrebex.badgerslasers,h3vr.elrebex.badgersrangefinders",
                ""
            );

        }
    }
}
