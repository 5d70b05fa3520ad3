/*
 * Extension helpers that hash a string to a 32-bit number and wrap a whole texture as a sprite.
 */
using UnityEngine;

namespace RM.Plugins
{
    public static class Extensions
    {
        /// <summary>
        /// 32 位 FNV-1a 哈希
        /// </summary>
        public static uint ToHash(this string value)
        {
            uint hash = 2166136261;
            foreach (var c in value)
            {
                // Each UTF-16 char is xored in whole, not byte by byte; the multiply wraps modulo
                // 2^32 unless compiled checked. An empty string returns the offset basis
                // unchanged.
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }

        public static Sprite ToSprite(this Texture2D texture)
        {
            // The sprite covers the full texture with its pivot at the centre.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
