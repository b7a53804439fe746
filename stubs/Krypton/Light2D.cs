// Stand-in for the rest of the Krypton lighting library (see README.md): a point light that keeps
// its settings and renders nothing.
using System.Collections.Generic;
using Krypton.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Krypton.Lights
{
    public class Light2D : ILight2D
    {
        public Light2D()
        {
            IsOn = true;
        }

        public Texture2D Texture { get; set; }
        public float Range { get; set; }
        public Color Color { get; set; }
        public float Intensity { get; set; }
        public float Angle { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public bool IsOn { get; set; }

        public BoundingRect Bounds { get { return new BoundingRect(); } }

        public void Draw(KryptonRenderHelper renderHelper, List<ShadowHull> hulls) { }
    }
}
