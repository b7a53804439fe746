using System;

namespace Gra_Branotor.Towers
{
    /// <summary>
    /// This carries no data. It only signals that a tower went up a level.
    /// </summary>
    public class LevelUpArgs : EventArgs
    {
        public LevelUpArgs()
        {
        }
    }
}
