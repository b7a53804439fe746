// Stand-in for the rest of the Krypton lighting library (see README.md): a renderer, so it keeps
// its lights and settings and renders nothing.
using System.Collections.Generic;
using Krypton.Lights;
using Microsoft.Xna.Framework;

namespace Krypton
{
    public class KryptonEngine
    {
        public KryptonEngine(Game game, string effectAssetName)
        {
            Lights = new List<ILight2D>();
        }

        public List<ILight2D> Lights { get; private set; }
        public Matrix Matrix { get; set; }
        public float Bluriness { get; set; }

        public void Initialize() { }
        public void LightMapPrepare() { }
        public void Draw(GameTime gameTime) { }
    }

    public class KryptonRenderHelper { }

    public class ShadowHull { }
}

namespace Krypton.Common
{
    public struct BoundingRect { }
}
