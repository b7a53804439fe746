/*
 * Event data sent when a creature dies, carrying the player's info, an amount of gold and a tower.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Gra_Branotor.Classes;
using Gra_Branotor.Towers;

namespace Gra_Branotor.Creatures
{
    public class CreatureDeadArgs : EventArgs
    {
        public PlayerInfo PlayerInfo;
        /// <summary>
        /// Only the constructor sets this, unlike the other two members, which are public fields.
        /// </summary>
        public int Gold { get; private set; }
        public Tower Tower;

        public CreatureDeadArgs(PlayerInfo playerInfo, int gold, Tower tower)
        {
            PlayerInfo = playerInfo;
            Gold = gold;
            Tower = tower;
        }
    }
}
