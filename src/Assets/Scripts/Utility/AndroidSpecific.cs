namespace Utils
{
    public static class AndroidSpecific
    {
        // Installed packages can only be queried on an Android device; this build runs on none.
        public static bool IsAndroidPackageInstalled(string packageName)
        {
            return false;
        }
    }
}
