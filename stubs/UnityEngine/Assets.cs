// Stand-in for Unity asset types: text assets and blank placeholder art (textures keep their size and encode to PNG) (own code).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
        }

        private Texture2D()
        {
        }

        /// <summary>
        /// Copies nothing, unlike Unity, which reads pixels from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            // Encodes a blank image, each row a filter byte and four zero bytes per pixel (9 bytes
            // for a 2 by 1 texture), unlike Unity, which encodes the texture's own pixels.
            var raw = new byte[(width * 4 + 1) * height];
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new byte[13];
                BinaryPrimitives.WriteInt32BigEndian(header, width);
                BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
                header[8] = 8;
                header[9] = 6;
                Chunk(png, "IHDR", header);
                using (var data = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                    {
                        zlib.Write(raw);
                    }
                    Chunk(png, "IDAT", data.ToArray());
                }
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        private RenderTexture()
        {
        }

        public static RenderTexture active { get; set; }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }

        /// <summary>
        /// Ignores rect, pivot and the other arguments, keeping only the texture and its name;
        /// Unity's sprite uses them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite { texture = texture, name = texture ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Color GetColor(string name)
        {
            return _colors.TryGetValue(name, out var c) ? c : Color.clear;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }

    public class AudioClip : Object
    {
    }
}
