// Stands in for Unity's rendering data: materials, renderers, line renderers and textures (no drawing).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;
using ReadComponents = StbImageSharp.ColorComponents;
using WriteComponents = StbImageWriteSharp.ColorComponents;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
        internal Renderer owner;

        /// <summary>
        /// Only the name and main texture are copied in this stub, unlike Unity, which copies all
        /// of the source material's shader and properties.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        internal Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        Material shared;
        public bool enabled = true;
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;

        public Material sharedMaterial { get => shared; set => shared = value; }

        // The first read gives this renderer its own copy, as Unity does; it stays until another material is set.
        public Material material
        {
            get
            {
                if (shared != null && shared.owner != this)
                    shared = new Material(shared) { name = shared.name + " (Instance)", owner = this };
                return shared;
            }
            set => shared = value;
        }

        public Material[] materials => shared == null ? new Material[0] : new[] { material };
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        // Pixels row by row from the bottom row up, as Unity stores them.
        internal Color[] pixels;
        public int width { get; internal set; }
        public int height { get; internal set; }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored here, unlike Unity, which uses it as the bit count of the
        /// depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { Resize(width, height); }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored in this stub, so no mip levels are made, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // A null active render texture throws here, unlike Unity, which then reads from the
            // screen.
            Texture src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    Color c = src.pixels[((int)source.y + y) * src.width + (int)source.x + x];
                    if (format == TextureFormat.RGB24)
                        c.a = 1;
                    pixels[(destY + y) * width + destX + x] = c;
                }
            }
        }

        // Decodes PNG or JPG bytes; the texture takes the image's size.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ReadComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            format = TextureFormat.RGBA32;
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int n = format == TextureFormat.RGB24 ? 3 : 4;
            byte[] data = new byte[width * height * n];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * n;
                    data[i] = Byte(c.r);
                    data[i + 1] = Byte(c.g);
                    data[i + 2] = Byte(c.b);
                    if (n == 4)
                        data[i + 3] = Byte(c.a);
                }
            }
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, n == 3 ? WriteComponents.RedGreenBlue : WriteComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        static byte Byte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255);
    }
}
