using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Classes
{
    /// <summary>
    /// A class which represents an indeterminate bar.
    /// </summary>
    public class Bar
    {
        #region events
        public event FullPercentageEvent FullPercentage;
        #endregion events

        #region fields
        Texture2D texture;
        Color color;
        Vector2 position;
        int percentage;
        bool active;
        #endregion fields

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Bar" /> class.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="location">The location.</param>
        /// <param name="lightColor">Color of the light.</param>
        public Bar(ContentManager content, Vector2 location, Color lightColor)
        {
            // The "bar" texture holds two 4-pixel strips: the frame at row 0 and the fill at row
            // 5.
            texture = content.Load<Texture2D>("bar");
            position = location;
            color = lightColor;
            percentage = 0;
            // A bar starts active and empty; it only stops drawing once Deactivate is called.
            active = true;
        } 
        #endregion constructors

        #region drawing & updating
        /// <summary>
        /// Draws the specified sprite batch.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (active)
            {
                // Fill width scales with percentage, e.g. a 64-pixel texture at 50% draws 32
                // pixels; values above 100 draw wider than the frame.
                spriteBatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width * percentage/100, 4),
                                 new Rectangle(0, 5, texture.Width, 4), color);
            
                // The frame is drawn after the fill, so it sits on top of it.
                spriteBatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, 4),
                                 new Rectangle(0, 0, texture.Width, 4), Color.White);
            }
        } 
        #endregion drawing & updating

        #region methods
        /// <summary>
        /// Sets the percentage of the bar. It also activates FullPercent() event.
        /// </summary>
        /// <param name="ammount">The new percentage.</param>
        public void SetPercentage(int ammount)
        {
            percentage = ammount;
            // Raised on every call at or above 100, not just the first one, so handlers may run
            // more than once.
            if (percentage >= 100 && FullPercentage != null)
                FullPercentage(EventArgs.Empty);
        }

        /// <summary>
        /// Deactivates this Bar.
        /// </summary>
        public void Deactivate()
        {
            active = false;
        } 
        #endregion methods
    }
}
