/// <summary>
/// Chooses sampling: values[0], a rounded clamped index into values, or the curve.
/// </summary>
public enum NumberTableEntryType
{
	Constant,
	Table,
	Curve
}
