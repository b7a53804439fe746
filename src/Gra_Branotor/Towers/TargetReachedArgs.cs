/*
 * Event data carrying a single Creature, exposed through the public, writable Target field.
 */
namespace Gra_Branotor.Towers
{
    using System;

    using Gra_Branotor.Creatures;

    public class TargetReachedArgs : EventArgs
    {
        public Creature Target;

        public TargetReachedArgs(Creature target)
        {
            this.Target = target;
        }
    }
}
