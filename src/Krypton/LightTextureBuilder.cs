/*
 * Builds greyscale light textures on a GraphicsDevice, with brightness falling linearly from 1 at
 * the centre to 0 at radius size/2. Pixels closer than nearPlaneDistance, or outside a cone of
 * angle FOV centred on the positive x axis, stay black. The point light passes 2π, whose half (π)
 * admits every Atan2 angle.
 */
namespace Krypton
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public static class LightTextureBuilder
    {
        public static Texture2D CreatePointLight(GraphicsDevice device, int size)
        {
            return CreateConicLight(device, size, (float)Math.PI*2);
        }

        public static Texture2D CreateConicLight(GraphicsDevice device, int size, float FOV)
        {
            return CreateConicLight(device, size, FOV, 0);

        }
        public static Texture2D CreateConicLight(GraphicsDevice device, int size, float FOV, float nearPlaneDistance)
        {
            float[,] data = new float[size, size];
            // Integer division happens before the float conversion: size 65 gives centre 32, and
            // pixel 64 lies exactly on the rim.
            float centre = size/2;
            FOV /= 2;
            
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    float distance = Vector2.Distance(new Vector2(x, y), new Vector2(centre));
                    Vector2 v = new Vector2(x, y) - new Vector2(centre);
                    float angle = (float)Math.Atan2(v.Y, v.X);
                    if (distance <= centre && distance >= nearPlaneDistance && Math.Abs(angle) <= FOV)
                    {
                        // Example: size 64 gives centre 32, so a pixel at distance 8 gets (32 - 8)
                        // / 32 = 0.75.
                        data[x, y] = (centre - distance) / centre;
                    }
                    else
                    {
                        data[x, y] = 0.0f;
                    }
                }
            }
        

            Texture2D texture = new Texture2D(device, size, size);
            Color[] col = new Color[size * size];
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                	// Index x + y * size stores data[x, y] at column x, row y, in the row-major
                	// order SetData fills; the same value goes to red, green and blue.
                	col[x + y * size] = new Color(new Vector3(data[x, y]));
                }
            }
            texture.SetData(col);

            return texture;
        }

        private static bool IsPowerOfTwo(int x)
        {
            return (x & (x - 1)) == 0;
        }
    }
}
