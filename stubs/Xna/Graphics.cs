// Stand-in for the XNA 4.0 Framework (see README.md): the renderer. Textures keep their size and
// data, the device keeps its current render target, and nothing is drawn.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }

    public enum DepthFormat { None }

    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }

    public enum SpriteEffects { None }

    public class BlendState
    {
        public static readonly BlendState AlphaBlend = new BlendState();
        public static readonly BlendState Additive = new BlendState();
    }

    public struct Viewport
    {
        public int Width;
        public int Height;

        public float AspectRatio { get { return (float)Width / Height; } }
    }

    public class PresentationParameters
    {
        public SurfaceFormat BackBufferFormat { get { return SurfaceFormat.Color; } }
    }

    public class GraphicsDevice
    {
        private RenderTarget2D renderTarget;

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
            PresentationParameters = new PresentationParameters();
        }

        public Viewport Viewport { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }

        /// <summary>null sets the back buffer again.</summary>
        public void SetRenderTarget(RenderTarget2D target)
        {
            renderTarget = target;
        }

        /// <summary>
        /// Does nothing here; XNA fills the current target with the colour, so here no render
        /// target ever receives pixels.
        /// </summary>
        public void Clear(Color color) { }
    }

    public class Texture2D
    {
        private Array data;

        /// <summary>
        /// The device argument is ignored, so null is accepted, as the content loader passes it;
        /// XNA throws ArgumentNullException for a null device.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat format)
            : this(graphicsDevice, width, height) { }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetData<T>(T[] data) where T : struct
        {
            if (data.Length != Width * Height)
                throw new ArgumentException("The size of the data passed in is too large or too small for this resource.");
            this.data = (T[])data.Clone();
        }

        public void GetData<T>(T[] data) where T : struct
        {
            // Before any SetData the array is left as it was, where XNA would return the texture's
            // contents.
            if (this.data != null) Array.Copy(this.data, data, Math.Min(data.Length, this.data.Length));
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            data = null;
            IsDisposed = true;
        }
    }

    public class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice, width, height) { }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat preferredFormat, DepthFormat preferredDepthFormat)
            : base(graphicsDevice, width, height) { }
    }

    public class SpriteFont
    {
        private readonly float size;

        internal SpriteFont(float size)
        {
            this.size = size;
        }

        /// <summary>A plain size: half the font size per character, one font size high.</summary>
        public Vector2 MeasureString(string text)
        {
            return new Vector2(text.Length * size / 2, size);
        }
    }

    /// <summary>Checks Begin and End as XNA does; draws nothing.</summary>
    public class SpriteBatch
    {
        private bool begun;

        /// <summary>
        /// The device is ignored here; XNA's SpriteBatch throws for a null device.
        /// </summary>
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin()
        {
            Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
        }

        public void Begin(SpriteSortMode sortMode, BlendState blendState)
        {
            if (begun) throw new InvalidOperationException("End must be called before Begin can be called again.");
            begun = true;
        }

        public void End()
        {
            if (!begun) throw new InvalidOperationException("Begin must be called before End can be called.");
            begun = false;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Check(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Check(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Check(spriteFont);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Check(spriteFont);
        }

        private void Check(object resource)
        {
            if (resource == null) throw new ArgumentNullException("texture");
            if (!begun) throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            Texture2D texture = resource as Texture2D;
            if (texture != null && texture.IsDisposed) throw new ObjectDisposedException("Texture2D");
        }
    }
}
