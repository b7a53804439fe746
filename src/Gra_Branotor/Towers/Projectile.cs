using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Gra_Branotor.Creatures;

namespace Gra_Branotor.Towers
{
    /// <summary>
    /// A tower's shot: flies at a fixed speed toward the centre of its target and raises
    /// TargetReached once when it gets there.
    /// </summary>
    public class Projectile
    {
        public event TargetReachedEvent TargetReached;

        public bool Active;

        private Texture2D texture;
        private int speed;
        private Creature target;
        private Vector2 position;

        public Projectile(Texture2D projectileTexture, int speedInPixels, Creature targetCreature, Vector2 startingPosition)
        {
            texture = projectileTexture;
            speed = speedInPixels;
            target = targetCreature;
            position = startingPosition;
            Active = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!Active)
                return;

            // The target keeps moving, so the aim is taken again on every update.
            Vector2 aim = new Vector2(target.Rectangle.X + target.Rectangle.Width / 2, target.Rectangle.Y + target.Rectangle.Height / 2);
            float distance = Vector2.Distance(position, aim);
            if (distance <= speed)
            {
                position = aim;
                Active = false;
                if (TargetReached != null)
                    TargetReached(new TargetReachedArgs(target));
            }
            else
                position += (aim - position) * (speed / distance);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active)
                spriteBatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height), Color.White);
        }
    }
}
