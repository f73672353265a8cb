// Stand-in for the Unity engine: textures decoded and encoded for real (StbImageSharp, StbImageWriteSharp),
// sprites, and WWW doing an HTTP GET through HttpClient (so http_proxy applies).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are kept bottom row first, as Unity keeps them.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mipmaps are built; Unity builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            format = TextureFormat.RGBA32;
            pixels = new Color[width * height];
            for (int row = 0; row < height; row++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (row * width + x) * 4;
                    pixels[(height - 1 - row) * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing in this stub, since nothing is drawn; Unity uploads the pixels to the GPU
        /// here.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int row = 0; row < height; row++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - row) * width + x];
                    int i = (row * width + x) * 4;
                    data[i] = Byte(c.r); data[i + 1] = Byte(c.g); data[i + 2] = Byte(c.b); data[i + 3] = Byte(c.a);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        static byte Byte(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }

        /// <summary>
        /// miplevel is ignored, because only one level of pixels exists.
        /// </summary>
        public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, pixels, pixels.Length); }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), tx), b = Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), tx);
            return Lerp(a, b, ty);
        }

        Color Pixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }

        /// <summary>
        /// rect and pivot are ignored; the sprite always covers the whole texture, while Unity cuts
        /// it to rect around pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    /// <summary>The request is made when the object is made; it is done when the script first looks.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Http.Answer answer;

        /// <summary>
        /// The constructor blocks until the whole answer has arrived, while Unity's returns at once
        /// and downloads in the background.
        /// </summary>
        public WWW(string url) { answer = Http.Get(url); }

        public override bool keepWaiting { get { return false; } }
        public string error { get { return answer.error; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(answer.body); } }
        public byte[] bytes { get { return answer.body; } }
        public Dictionary<string, string> responseHeaders { get { return answer.headers; } }

        /// <summary>A new texture each time; data that is no picture gives an 8x8 one, as Unity does.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D made = new Texture2D(8, 8);
                made.LoadImage(answer.body);
                return made;
            }
        }

        public void Dispose() { }
    }

    internal static class Http
    {
        internal class Answer
        {
            public string error;
            public byte[] body = new byte[0];
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal static Answer Get(string url)
        {
            Answer answer = new Answer();
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    answer.body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    foreach (var header in response.Headers.Concat(response.Content.Headers)) answer.headers[header.Key] = string.Join(", ", header.Value);
                    if ((int)response.StatusCode >= 400) answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                answer.error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return answer;
        }
    }
}
