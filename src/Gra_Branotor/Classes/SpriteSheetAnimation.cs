/*
 * Plays an animation from a sprite sheet whose frames are laid out row by row. It steps to the
 * next frame each time more than speed milliseconds have built up. It starts active, and at the
 * last frame it either stops or restarts from the first frame, depending on the loop flag. Draw
 * shows only the current frame's source rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Gra_Branotor.Classes
{
    public class SpriteSheetAnimation
    {
        Texture2D texture;
        int frameWidth;
        int frameHeight;
        int framesInRow;
        int count;
        int speed;
        int timeElapsed;

        int frameIndex;
        Vector2 position;

        public bool Active;

        Rectangle currentRect;

        /// <summary>
        /// One-based column and row of the current frame in the sheet.
        /// </summary>
        Vector2 currentFrameRelativePos;

        bool loop;

        public SpriteSheetAnimation(Texture2D spriteSheet, int frWidth, int frHeight, int frInRow, int frCount, int frSpeed, Vector2 animationPosition, bool playInLoop)
        {
            texture = spriteSheet;
            frameWidth = frWidth;
            frameHeight = frHeight;
            framesInRow = frInRow;
            count = frCount;
            speed = frSpeed;
            position = animationPosition;
            loop = playInLoop;

            SetupDynamicVariables();
		}

        public void Update(GameTime gameTime)
        {
            if (!Active)
                return;

            timeElapsed += gameTime.ElapsedGameTime.Milliseconds;

            if (timeElapsed > speed)
            {
                if (frameIndex < count - 1)
                {
                    // Columns run from 1 to framesInRow and then wrap to the next row. With 4
                    // frames per row and 64-pixel frames, five steps from (1, 1) reach (2, 2),
                    // giving a source rectangle at (64, 64).
                    if (currentFrameRelativePos.X < framesInRow)
                    {
                        currentFrameRelativePos.X++;
                    }
                    else
                    {
                        currentFrameRelativePos.X = 1;
                        if (currentFrameRelativePos.Y*frameHeight < texture.Height)
                            currentFrameRelativePos.Y++;
                    }
                    frameIndex++;
                }
                else
                {
                    if (!loop)
		                Active = false;
			    else
                        SetupDynamicVariables();
                }

                currentRect.X = ((int)currentFrameRelativePos.X - 1) * frameWidth;
                currentRect.Y = ((int)currentFrameRelativePos.Y - 1) * frameHeight;

			    // Time past speed is dropped rather than carried into the next frame.
			    timeElapsed = 0;
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active)
                spriteBatch.Draw(texture, position, currentRect, Color.White, 0, new Vector2(frameWidth, frameHeight), 1.0f, SpriteEffects.None, 1);
        }

        void SetupDynamicVariables()
        {
            currentRect = new Rectangle(0, 0, frameWidth, frameHeight);
            currentFrameRelativePos = Vector2.One;

            timeElapsed = 0;
            frameIndex = 0;
            Active = true;
        }

     }
}
