// Replacement for the OtherLoader mod, which cannot be had here: it records each direct-load registration
// with its load stages' bundle names, and loads no bundles.
using System.Collections.Generic;

namespace OtherLoader
{
    public class DirectLoad
    {
        public string Folder;
        public string Guid;
        public string BundlePrefix;
        public string[] LoadFirst;
        public string[] LoadAny;
        public string[] LoadLast;
    }

    public class OtherLoader
    {
        public static readonly List<DirectLoad> Registrations = new List<DirectLoad>();

        // Each stage is a comma-separated list of bundle names, loaded from folder in that order.
        public static void RegisterDirectLoad(string folderPath, string guid, string bundlePrefix, string loadFirst, string loadAny, string loadLast)
        {
            DirectLoad load = new DirectLoad();
            load.Folder = folderPath;
            load.Guid = guid;
            load.BundlePrefix = bundlePrefix;
            load.LoadFirst = SplitBundles(loadFirst);
            load.LoadAny = SplitBundles(loadAny);
            load.LoadLast = SplitBundles(loadLast);
            Registrations.Add(load);
        }

        private static string[] SplitBundles(string bundles)
        {
            return bundles.Length == 0 ? new string[0] : bundles.Split(',');
        }
    }
}
