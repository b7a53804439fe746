using Microsoft.Xna.Framework;

namespace Gra_Branotor.Towers.Effects
{
    /// <summary>
    /// Slows a creature: for the first value's milliseconds its step interval grows by the second
    /// value (Strenght), and it is tinted cold meanwhile.
    /// </summary>
    public class Freeze : TowerEffect
    {
        private int duration;
        private int elapsed;

        public Freeze(int[] strenght)
        {
            duration = strenght[0];
            Strenght = strenght[1];
            Color = Color.LightBlue;
            Active = true;
        }

        public override void Update(GameTime gameTime)
        {
            elapsed += gameTime.ElapsedGameTime.Milliseconds;
            if (elapsed >= duration)
                Active = false;
        }
    }
}
