/*
 * Abstract effect state (an active flag, a colour and a strength) with a virtual per-frame Update
 * that does nothing unless overridden.
 */
namespace Gra_Branotor.Towers.Effects
{
    public abstract class TowerEffect
    {
        public bool Active;
        public Microsoft.Xna.Framework.Color Color;
        public int Strenght;
        public virtual void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            
        }
    }
}
