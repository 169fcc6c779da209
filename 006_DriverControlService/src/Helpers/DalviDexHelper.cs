/*
 * DriverControlService.cs and LogLevelSettingsHandler.cs import DalviDex.Helper, a namespace that no
 * part declares any more (its helpers live in MqttPublisher); declared here so the imports resolve.
 */
namespace DalviDex.Helper
{
}
