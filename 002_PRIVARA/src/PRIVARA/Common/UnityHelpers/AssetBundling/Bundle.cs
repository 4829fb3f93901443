/*
 * Holds a bundle's version and its asset path list, both created non-null so paths can be added
 * straight away.
 */
using System.Collections.Generic;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    public class Bundle
    {
        public FileVersion version;
        public List<string> filePaths;

        public Bundle()
        {
            version = new FileVersion();
            filePaths = new List<string>();
        }
    }
}
