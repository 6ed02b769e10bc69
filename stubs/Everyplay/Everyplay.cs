// Stand-in for the Everyplay SDK (Everyplay plug-in): gameplay recording is never supported.
using System.Collections.Generic;

public static class Everyplay {
    public static void Show() { }
    public static void StopRecording() { }
    public static bool IsRecording() { return false; }
    public static bool IsRecordingSupported() { return false; }
    public static void PlayLastRecording() { }
    public static void SetMetadata(Dictionary<string, object> data) { }
}
