/*
 * Names that the GameControlService sources use without a namespace: the message envelope and the device model
 * are DalviDex's DalviDex.Model types, and the Feature_* prefixes name the Features sub-namespaces.
 */
global using BaseMessageModel = DalviDex.Model.BaseMessageModel;
global using DeviceModel = DalviDex.Model.DeviceModel;
global using Feature_ButtonLed = GameControlService.Features.Feature_ButtonLed;
global using Feature_RevLed = GameControlService.Features.Feature_RevLed;
global using Feature_FlagLed = GameControlService.Features.Feature_FlagLed;
