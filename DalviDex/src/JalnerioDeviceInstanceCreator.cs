/*
 * Holds the one device snapshot the device layer fills and publishes. Instance creates it with
 * default parts on first use; RemoveInstance drops it, so the next Instance starts from defaults.
 */
using DalviDex.Model;

namespace DalviDex
{
    public static class JalnerioDeviceInstanceCreator
    {
        private static readonly object _lock = new object();
        private static TorroroDeviceModel _instance;

        public static TorroroDeviceModel Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ??= new TorroroDeviceModel();
                }
            }
        }

        public static void RemoveInstance()
        {
            lock (_lock)
            {
                _instance = null;
            }
        }
    }
}
