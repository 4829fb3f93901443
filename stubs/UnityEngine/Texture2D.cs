// Plain stand-in for the Unity engine's Texture2D: it holds a size and no pixels. A PNG picture
// takes the size its header gives; anything else is an 8 by 8 placeholder.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal static Texture2D FromImage(byte[] data)
        {
            bool isPng = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return isPng ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
        }

        private static int BigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
