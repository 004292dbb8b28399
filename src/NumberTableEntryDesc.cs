using GGAI;
using GGUtil;
using GGUtil.Misc;
using Unity.Mathematics;
using static Unity.Mathematics.math;

/**
 * Burst struct for computing number table values!
 */
public struct NumberTableEntryDesc
{
	/// <summary>
	/// type selects which of the fields below Sample reads: values alone for Constant, values and
	/// startIndex for Table, curve for Curve.
	/// </summary>
	public NumberTableEntryType type;
	public ValueTypeList16<float> values;
	public int startIndex;
	public Curve curve;
}
