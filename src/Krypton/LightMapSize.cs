/*
 * Light map sizes: Full is 1, Fourth is implicitly 2, and Eighth is 4.
 */
using System.ComponentModel;

namespace Krypton
{
	[TypeConverter(typeof(EnumConverter))]
	public enum LightMapSize
	{
		Full = 1,
		Fourth,
		Eighth = 4
	}
}
