// Every test project starts its run with a fresh, empty file for the registry stand-in (stubs/Registry),
// so what one run keeps in the registry is not found by the next.
using System.Runtime.CompilerServices;

internal static class RegistryFile
{
    [ModuleInitializer]
    internal static void Fresh() =>
        System.Environment.SetEnvironmentVariable("REGISTRY_FILE", System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory("registry").FullName, "registry.txt"));
}
