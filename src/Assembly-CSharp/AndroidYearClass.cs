public static class AndroidYearClass
{
	// Facebook's YearClass.CLASS_UNKNOWN: the year class is measured only on Android devices.
	private const int CLASS_UNKNOWN = -1;

	public static int GetAndroidYearClass()
	{
		return CLASS_UNKNOWN;
	}
}
