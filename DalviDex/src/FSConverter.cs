/*
 * Declares an empty converter class with only a parameterless constructor.
 */
using JalnerioSdkDll;
using System.Text.Json;

namespace DalviDex
{
    public class FSConverter
    {
        public FSConverter() { }
    }
}
