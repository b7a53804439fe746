/*
 * Two blending choices, Add and Multiply, numbered 1 and 2. EnumConverter lets them convert to and
 * from text.
 */
using System.ComponentModel;

namespace Krypton
{
	[TypeConverter(typeof(EnumConverter))]
	public enum BlendTechnique
	{
		Add = 1,
		Multiply = 2
	}
}
