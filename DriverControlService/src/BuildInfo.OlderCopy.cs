/// <summary>
/// Exposes one compile-time string constant recording the build timestamp.
/// </summary>
internal static class BuildInfo
{
    internal const string BuildTimestamp = "15.09.2026 07:20:55";
}
