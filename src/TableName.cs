/// <summary>
/// Holds two parallel 80-entry name tables that cycle through eight names each, so entry n is name
/// n mod 8: index 19 gives "lv3" and "sh3".
/// </summary>
public static class TableName
{
	/// <summary>
	/// An index outside 0 to 79 throws IndexOutOfRangeException.
	/// </summary>
	public static string[] NameLevelbuf = {
		"lv0","lv1","lv2","lv3","lv4","lv5","lv6","lv7","lv0","lv1",
		"lv2","lv3","lv4","lv5","lv6","lv7","lv0","lv1","lv2","lv3",
		"lv4","lv5","lv6","lv7","lv0","lv1","lv2","lv3","lv4","lv5",
		"lv6","lv7","lv0","lv1","lv2","lv3","lv4","lv5","lv6","lv7",
		"lv0","lv1","lv2","lv3","lv4","lv5","lv6","lv7","lv0","lv1",
		"lv2","lv3","lv4","lv5","lv6","lv7","lv0","lv1","lv2","lv3",
		"lv4","lv5","lv6","lv7","lv0","lv1","lv2","lv3","lv4","lv5",
		"lv6","lv7","lv0","lv1","lv2","lv3","lv4","lv5","lv6","lv7"
	};
	public static string[] NameShapebuf = {
		"sh0","sh1","sh2","sh3","sh4","sh5","sh6","sh7","sh0","sh1",
		"sh2","sh3","sh4","sh5","sh6","sh7","sh0","sh1","sh2","sh3",
		"sh4","sh5","sh6","sh7","sh0","sh1","sh2","sh3","sh4","sh5",
		"sh6","sh7","sh0","sh1","sh2","sh3","sh4","sh5","sh6","sh7",
		"sh0","sh1","sh2","sh3","sh4","sh5","sh6","sh7","sh0","sh1",
		"sh2","sh3","sh4","sh5","sh6","sh7","sh0","sh1","sh2","sh3",
		"sh4","sh5","sh6","sh7","sh0","sh1","sh2","sh3","sh4","sh5",
		"sh6","sh7","sh0","sh1","sh2","sh3","sh4","sh5","sh6","sh7"
	};
}
