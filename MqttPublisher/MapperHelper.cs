/*
 * Called once at start (DriverControlService Initialize). No code in this tree maps objects through a mapper, so
 * there are no maps to register.
 */
namespace MqttPublisher
{
    public static class MapperHelper
    {
        public static void MapClassObjects()
        {
        }
    }
}
