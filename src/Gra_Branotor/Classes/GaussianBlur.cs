using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Classes
{
    /// <summary>
    /// Two-pass Gaussian blur done with SpriteBatch alone: each pass adds up copies of its input,
    /// shifted by each tap's offset and tinted by the tap's weight.
    /// </summary>
    public class GaussianBlur
    {
        private Game game;
        private float[] kernel;
        private Rectangle[] horizontalTaps;
        private Rectangle[] verticalTaps;

        public GaussianBlur(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// Makes 2 * radius + 1 normalised weights, with sigma = radius / amount.
        /// </summary>
        public void ComputeKernel(int blurRadius, float blurAmount)
        {
            kernel = new float[blurRadius * 2 + 1];
            float sigma = blurRadius / blurAmount;
            float total = 0;

            for (int i = -blurRadius; i <= blurRadius; i++)
            {
                kernel[i + blurRadius] = (float)Math.Exp(-(i * i) / (2 * sigma * sigma));
                total += kernel[i + blurRadius];
            }

            for (int i = 0; i < kernel.Length; i++)
                kernel[i] /= total;
        }

        /// <summary>
        /// Makes the destination of every tap for a target of the given size: shifted by -radius
        /// to +radius pixels, across for the first pass and down for the second.
        /// </summary>
        public void ComputeOffsets(int textureWidth, int textureHeight)
        {
            int radius = kernel.Length / 2;
            horizontalTaps = new Rectangle[kernel.Length];
            verticalTaps = new Rectangle[kernel.Length];

            for (int i = -radius; i <= radius; i++)
            {
                horizontalTaps[i + radius] = new Rectangle(i, 0, textureWidth, textureHeight);
                verticalTaps[i + radius] = new Rectangle(0, i, textureWidth, textureHeight);
            }
        }

        /// <summary>
        /// Blurs srcTexture across into renderTarget1, that down into renderTarget2, and returns
        /// renderTarget2 with the back buffer set again.
        /// </summary>
        public Texture2D PerformGaussianBlur(Texture2D srcTexture, RenderTarget2D renderTarget1, RenderTarget2D renderTarget2, SpriteBatch spriteBatch)
        {
            DrawPass(srcTexture, renderTarget1, horizontalTaps, spriteBatch);
            DrawPass(renderTarget1, renderTarget2, verticalTaps, spriteBatch);
            game.GraphicsDevice.SetRenderTarget(null);
            return renderTarget2;
        }

        private void DrawPass(Texture2D input, RenderTarget2D target, Rectangle[] taps, SpriteBatch spriteBatch)
        {
            game.GraphicsDevice.SetRenderTarget(target);
            game.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
            for (int i = 0; i < taps.Length; i++)
                spriteBatch.Draw(input, taps[i], Color.White * kernel[i]);
            spriteBatch.End();
        }
    }
}
