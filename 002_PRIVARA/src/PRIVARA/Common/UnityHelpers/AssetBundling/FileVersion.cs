/*
 * Pairs a bundle's version number with a timestamp, both starting at zero.
 */
namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    public class FileVersion
    {
        public int version;
        public long timeStamp;

        public FileVersion()
        {
            version = 0;
            timeStamp = 0;
        }
    }
}
