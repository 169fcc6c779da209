/// <summary>
/// Exposes the build timestamp as a constant string that is fixed at compile time.
/// </summary>
internal static class BuildInfo
{
    internal const string BuildTimestamp = "28.10.2026 19:11:48";
}
