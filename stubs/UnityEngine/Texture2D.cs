// Plain stand-in for the Unity engine's Texture2D: it holds a size and no pixels. A PNG picture
// takes the size its header gives; anything else is an 8 by 8 placeholder. A texture atlas lays
// its textures out in rows.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Lays the textures out in rows, in order, in the smallest power-of-two square that holds
        /// them; past the maximum size they are halved until they fit. The atlas takes that size,
        /// and each texture's place comes back as a rect in 0..1 atlas space.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            for (float scale = 1f; ; scale /= 2f)
            {
                for (int size = 1; size <= maximumAtlasSize; size *= 2)
                {
                    var places = Place(textures, padding, size, scale);
                    if (places != null)
                    {
                        width = size;
                        height = size;
                        return places.Select(r => new Rect(r.x / size, r.y / size, r.width / size, r.height / size)).ToArray();
                    }
                }
            }
        }

        private static Rect[] Place(Texture2D[] textures, int padding, int size, float scale)
        {
            var places = new Rect[textures.Length];
            int x = 0, y = 0, rowHeight = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                int w = (int)Math.Ceiling(textures[i].width * scale);
                int h = (int)Math.Ceiling(textures[i].height * scale);
                if (x + w > size)
                {
                    x = 0;
                    y += rowHeight + padding;
                    rowHeight = 0;
                }

                if (w > size || y + h > size)
                {
                    return null;
                }

                places[i] = new Rect(x, y, w, h);
                x += w + padding;
                rowHeight = Math.Max(rowHeight, h);
            }

            return places;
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
