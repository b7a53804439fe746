/*
 * Empty event arguments that PlayerInfo.AddBuilding passes to TowerBuilt listeners; they carry no
 * data.
 */
using System;
using Gra_Branotor.Towers;
using Gra_Branotor.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gra_Branotor.Towers
{
    public class TowerBuiltArgs : EventArgs
    {
        public TowerBuiltArgs()
        {
        }
    }
}
