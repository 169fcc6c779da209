/*
 * Holds an internal class with one parameterless method that returns nothing.
 */
namespace GameControlService.Features
{
    internal class FeaturePropertyHandler
    {
        public void CDALPSet()
        {

        }
    }
}
