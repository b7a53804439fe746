/*
 * Contract for towers. It covers buying with the player's info and a light texture, reporting
 * success as a bool. It also covers drawing through the Krypton engine, attacking creatures on
 * each update, and drawing the range rectangle.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Gra_Branotor.Classes;
using Gra_Branotor.Creatures;
using Krypton;

namespace Gra_Branotor.Towers
{
    public interface IArchitecture
    {
        bool Buy(PlayerInfo information, Texture2D lightTexture);
        void Draw(SpriteBatch spriteBatch, KryptonEngine krypton);
        void GoForBlood(List<Creature> creatures, List<Projectile> projectiles, GameTime gameTime, PlayerInfo playerInfo, SoundHandler soundHandler);
        void DrawRangeRectangle(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice);
    }
}
