/*
 * Blur directions: Horizontal is 1, so Vertical takes the value 2.
 */
using System.ComponentModel;

namespace Krypton
{
	[TypeConverter(typeof(EnumConverter))]
	public enum BlurTechnique
	{
		Horizontal = 1,
		Vertical
	}
}
