/*
 * Event data for a newly created tower, carrying the map and the tower's relative position on it.
 * TIce raises it from its constructor with the values it was given.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Gra_Branotor.Classes;

namespace Gra_Branotor.Towers
{
    public class TowerInstantiatedArgs : EventArgs
    {
        public Map Map;
        public Vector2 RelativePosition;

        public TowerInstantiatedArgs(Map map, Vector2 relativePos)
        {
            Map = map;
            RelativePosition = relativePos;
        }
    }
}
