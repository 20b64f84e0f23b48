// Stands in for Unity's renderers, materials, textures, sprites, lights, RenderSettings and ParticleSystem: they draw nothing but keep the values the game reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material assigned;
        [NonSerialized] Material instance;

        // Reading material gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (instance == null)
                    instance = assigned != null ? new Material(assigned) : new Material((Shader)null);
                return instance;
            }
            set
            {
                assigned = value;
                instance = value;
            }
        }

        public Material sharedMaterial
        {
            get { return instance != null ? instance : assigned; }
            set { assigned = value; instance = null; }
        }

        // The MeshFilter's mesh bounds taken to world space (axis-aligned box around the 8 corners).
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.sharedMesh.bounds;
                Vector3 c = local.center, e = local.extents;
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    Vector3 w = ToWorld(transform, corner);
                    if (i == 0)
                    {
                        min = w;
                        max = w;
                        continue;
                    }
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        static Vector3 ToWorld(Transform t, Vector3 p)
        {
            for (; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                p = t.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
            }
            return p;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader carrying that name here, unlike Unity, which returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Vector2 textureOffset = Vector2.zero;

        public Material(Shader shader)
        {
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textureOffset = source.textureOffset;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return textureOffset; } set { textureOffset = value; } }

        /// <summary>
        /// The value is dropped in this stub, while Unity stores it on the material.
        /// </summary>
        public void SetFloat(string propertyName, float value) { }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName)
        {
            Color value;
            return colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        /// <summary>
        /// The texture is dropped in this stub, while Unity assigns it to the named property.
        /// </summary>
        public void SetTexture(string propertyName, Texture value) { }
    }

    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public virtual int width { get { return texWidth; } set { texWidth = value; } }
        public virtual int height { get { return texHeight; } set { texHeight = value; } }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public sealed class Texture2D : Texture
    {
        byte[] imageBytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mipChain are ignored here, while Unity creates the texture with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            texWidth = width;
            texHeight = height;
        }

        // No pixels are kept: a read gives blank pixels, a write and Apply change nothing.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }
        public void SetPixels(Color[] colors) { }
        public void Apply() { }

        // Keeps the bytes; a PNG gives its size from the IHDR header. Returns false for data that is
        // neither PNG nor JPEG.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4)
                return false;
            if (IsPng(data))
            {
                if (data.Length >= 24)
                {
                    texWidth = ReadBigEndian(data, 16);
                    texHeight = ReadBigEndian(data, 20);
                }
                imageBytes = (byte[])data.Clone();
                return true;
            }
            // A JPEG is accepted here without changing the width or height, while Unity resizes
            // the texture to the decoded image.
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                imageBytes = (byte[])data.Clone();
                return true;
            }
            return false;
        }

        // The loaded PNG bytes, or a blank (black) PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            // SetPixels and Apply leave these bytes as they were, so a texture loaded from a PNG
            // encodes its original image, not the pixels Unity would encode after such writes.
            if (imageBytes != null && IsPng(imageBytes))
                return (byte[])imageBytes.Clone();
            return BlankPng(Math.Max(1, texWidth), Math.Max(1, texHeight));
        }

        static bool IsPng(byte[] d)
        {
            return d.Length >= 8 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47
                && d[4] == 0x0D && d[5] == 0x0A && d[6] == 0x1A && d[7] == 0x0A;
        }

        static int ReadBigEndian(byte[] d, int at)
        {
            return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
        }

        static byte[] BlankPng(int w, int h)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, w);
            WriteBigEndian(header, 4, h);
            header[8] = 8;  // bit depth
            header[9] = 2;  // RGB
            WriteChunk(png, "IHDR", header);
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];  // filter byte 0, then black pixels
                for (int y = 0; y < h; y++)
                    z.Write(row, 0, row.Length);
            }
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] d, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                crc ^= d[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }

        static void WriteBigEndian(byte[] d, int at, int v)
        {
            d[at] = (byte)(v >> 24);
            d[at + 1] = (byte)(v >> 16);
            d[at + 2] = (byte)(v >> 8);
            d[at + 3] = (byte)v;
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>
        /// The texture, rect, pivot and pixelsPerUnit are ignored and the Sprite holds none of
        /// them, unlike Unity's, which reports them through its properties.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite();
        }
    }

    public enum LightType
    {
        Directional = 1,
        Point = 2
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static float fogStartDistance = 0f;
        public static float fogEndDistance = 300f;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
    }

    // Emits nothing.
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }
}
