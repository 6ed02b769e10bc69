/// <summary>
/// Holds the app's bundle version as a compile-time constant string.
/// </summary>
public static class CurrentBundleVersion
{
	public const string version = "1.14.0";
}
