/*
 * Contract for a 2D light: its bounding rectangle, and a Draw call that takes a render helper and
 * the shadow hulls.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Krypton.Common;

namespace Krypton.Lights
{
	public interface ILight2D
	{
		BoundingRect Bounds { get; }

		void Draw(KryptonRenderHelper renderHelper, List<ShadowHull> hulls);
	}
}
