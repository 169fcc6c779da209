/*
 * Converts a telemetry display profile into keyed binding values for the settings screen, and
 * reads those values back into a profile. GetControlBindingContainer fills one container for the
 * base unit and one for each wheel variant. Each container gets its own running order counter, so
 * the numbering restarts in every container. Only the base container also gets the enabled toggle
 * and the analysis page. GetProfileFromContainer reverses this by looking up the same string keys,
 * and any absent key becomes false or 0. Every write goes through PrivateAdd2Container, which
 * updates entries already present instead of replacing them, so the same containers can be filled
 * repeatedly.
 */
using static GameControlService.GameControlDll;
using GameControlService;
using System;
using System.Collections.Generic;

namespace GameControlService.Features
{
    /// <summary>
    /// All members are static and work only on the containers and profiles passed in, so the key
    /// strings used for writing and for reading must stay identical for a setting to survive a
    /// round trip.
    /// </summary>
    public class PCViewModelITMModelConverter
    {
        /// <summary>
        /// Fills the five containers from one profile. The containers may already hold entries: an
        /// existing key keeps its object and is handed the new value, and a missing key is added.
        /// Each entry's order number comes from the sequence of calls below, not from its key name.
        /// </summary>
        public static void GetControlBindingContainer(PCControlBindingValueContainer BaseSettings, PCControlBindingValueContainer BmeSettings, PCControlBindingValueContainer BentleySettings, PCControlBindingValueContainer GtswxSettings, PCControlBindingValueContainer FormV3Settings, ITMProfile iTMProfile)
        {
            // Each counter is incremented before use, so the first numbered entry of every
            // container gets 1. In the base container the analysis page takes 1, the favourite
            // page and duration take 2 and 3, and the 31 auto-switch entries take 4 to 34. A
            // variant container runs from 1 to 33.
            int orderBase = 0;
            int orderBme = 0;
            int orderBentley = 0;
            int orderGtswx = 0;
            int orderFormV3 = 0;

            //Generel part of ITM Settings are stored in Base Profile
            PrivateAdd2Container(BaseSettings, "ITM_ENABLED", new ControlBindingValue(iTMProfile.IsEnabled, typeof(bool), "", "", "Enabled", CBVDisplayType.TOGGLE, ""));

            //Handle Analysis page because it can be set globally in app config
            var analysisPage = iTMProfile.BaseProfile.PageAnalysisIDX;
            // A negative stored index is shown as page 0 (for example, -1 becomes 0). The profile
            // itself is not changed here, but saving later reads back the displayed 0. The
            // analysis index of the variant profiles is not written by this method.
            PrivateAdd2Container(BaseSettings, "PAGE_ANALYSIS_IDX", new ControlBindingValue((analysisPage < 0? 0: analysisPage), typeof(int), "", "", "Analysis Display page", CBVDisplayType.REGULAR, ++orderBase));

            // Milliseconds become whole seconds by integer division, so 2500 ms appears as 2.
            // GetBaseProfileFromContainer multiplies by 1000 on the way back, which gives 2000 ms.
            GetPageSettingsBindingContainer(BaseSettings, iTMProfile.BaseProfile.PageFavIDX, iTMProfile.BaseProfile.DisplayDurationInMs / 1000, ref orderBase);
            // Variant containers get the same two page entries, numbered from their own counters,
            // so the favourite page is order 1 and the duration is order 2.
            GetPageSettingsBindingContainer(BmeSettings, iTMProfile.BmeProfile.PageFavIDX, iTMProfile.BmeProfile.DisplayDurationInMs / 1000, ref orderBme);
            GetPageSettingsBindingContainer(BentleySettings, iTMProfile.BentleyProfile.PageFavIDX, iTMProfile.BentleyProfile.DisplayDurationInMs / 1000, ref orderBentley);
            GetPageSettingsBindingContainer(GtswxSettings, iTMProfile.GtswxProfile.PageFavIDX, iTMProfile.GtswxProfile.DisplayDurationInMs / 1000, ref orderGtswx);
            GetPageSettingsBindingContainer(FormV3Settings, iTMProfile.FormV3Profile.PageFavIDX, iTMProfile.FormV3Profile.DisplayDurationInMs / 1000, ref orderFormV3);

            

            // These calls run after the page entries, so the auto-switch entries receive the
            // higher order numbers. Swapping the two blocks would change which number each entry
            // gets.
            GetControBindingContainerFromBase(BaseSettings, iTMProfile.BaseProfile, ref orderBase);
            GetControBindingContainerFromBase(BmeSettings, iTMProfile.BmeProfile, ref orderBme);
            GetControBindingContainerFromBase(BentleySettings, iTMProfile.BentleyProfile, ref orderBentley);
            GetControBindingContainerFromBase(GtswxSettings, iTMProfile.GtswxProfile, ref orderGtswx);
            GetControBindingContainerFromBase(FormV3Settings, iTMProfile.FormV3Profile, ref orderFormV3);
        }

        /// <summary>
        /// Writes the current page with display type NULL and order 0. The container key is always
        /// "PAGEIDX", while the string handed to the binding value is prefixed with the text of
        /// XmlParentNode. When XmlParentNode is null, the ?. operator yields null and the
        /// concatenation gives just "PAGEIDX".
        /// </summary>
        public static void SetControlBindingContainerPage(PCControlBindingValueContainer Container, int Page)
        {
            PrivateAdd2Container(Container, "PAGEIDX", new ControlBindingValue(Page, typeof(int), Container.XmlParentNode?.ToString() + "PAGEIDX", CBVDisplayType.NULL, 0));
        }
        /// <summary>
        /// Works like the page setter but for the analysis page. GetBaseProfileFromContainer reads
        /// PAGE_ANALYSIS_IDX from every container, and this method is the only path shown here that
        /// lets a variant container hold that key, so without it the variant profile reads back 0.
        /// </summary>
        public static void SetControlBindingContainerAnalysisPage(PCControlBindingValueContainer Container, int Page)
        {
            PrivateAdd2Container(Container, "PAGE_ANALYSIS_IDX", new ControlBindingValue(Page, typeof(int), "PAGE_ANALYSIS_IDX", CBVDisplayType.NULL, 0));
        }

        /// <summary>
        /// Adds the favourite page and its duration in seconds as the next two numbered entries,
        /// advancing the caller's counter through ref. It then adds the unnumbered entries with
        /// order 0. The duration is expected in seconds already, and no range check is made, so a
        /// value of 0 or a negative value is stored as it is.
        /// </summary>
        public static void GetPageSettingsBindingContainer(PCControlBindingValueContainer Container, int Page, int Duration, ref int Order)
        {
            // A negative favourite page is shown as 0, the same rule as for the analysis page.
            PrivateAdd2Container(Container, "PAGEIDX_FAV", new ControlBindingValue(Page < 0 ? 0 : Page, typeof(int), "ITM Display favorite page", CBVDisplayType.REGULAR, ++Order));
            PrivateAdd2Container(Container, "ITM_DISPLAY_DURATION", new ControlBindingValue(Duration, typeof(int), "Favorite page display duration", CBVDisplayType.SEC, ++Order));

            // These entries carry no profile data and always start from fixed defaults. When a key
            // already exists, the default is passed to that entry's SetValueFromControlBinding, so
            // each rebuild hands these flags their start values again.
            PrivateAdd2Container(Container, "ITM_DEFAULT_SETTINGS", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "COMMAND_ITM_PARAM_VAL_CHANGED", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "COMMAND_ITM_PARAM_THRESHOLD_CHANGED", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_UNIT_TEMPERATURE", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_UNIT_VOLUME", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_UNIT_SPEED", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "SPEED", new ControlBindingValue(false, typeof(string), null, null, "Speed", CBVDisplayType.NULL, 0));
            // This is the only entry in this group whose start value is true.
            PrivateAdd2Container(Container, "UI_ITM_PAGE_2_5_ENABLED", new ControlBindingValue(true, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));

        }
        /// <summary>
        /// Adds one numbered entry for each auto-switch toggle and threshold of one sub-profile, 31
        /// in all. All toggles come first and all numeric thresholds after them, so every threshold
        /// value is numbered after every toggle. The same method serves the base unit and each
        /// variant, so a setting added here appears in all five containers.
        /// </summary>
        public static void GetControBindingContainerFromBase(PCControlBindingValueContainer Container, ITMBaseProfile ItmBaseProfile, ref int Order)
        {
            //Auto Switch on change and thresholds
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_LAP", new ControlBindingValue(ItmBaseProfile.ShowLapChange, typeof(bool), "Auto-switch on Lap change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_POSITION", new ControlBindingValue(ItmBaseProfile.ShowPositionChange, typeof(bool), "Auto-switch on Position change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_DRS_ZONE", new ControlBindingValue(ItmBaseProfile.ShowDRSZoneChange, typeof(bool), "Auto-switch on DRS Zone change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_DRS_ACTIVE", new ControlBindingValue(ItmBaseProfile.ShowDRSActive, typeof(bool), "Auto-switch on DRS activation", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_TC_SETTING", new ControlBindingValue(ItmBaseProfile.ShowTCSettingChange, typeof(bool), "Auto-switch on TC change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_ABS_SETTING", new ControlBindingValue(ItmBaseProfile.ShowABSSettingChange, typeof(bool), "Auto-switch on ABS change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_ENGINE_MAPPING", new ControlBindingValue(ItmBaseProfile.ShowEngineMappingChange, typeof(bool), "Auto-switch on Engine Mapping change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_BRAKE_BIAS", new ControlBindingValue(ItmBaseProfile.ShowBrakeBiasChange, typeof(bool), "Auto-switch on Brake Bias change", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_VAL_CHANGED_BEST_LAP_TIME", new ControlBindingValue(ItmBaseProfile.ShowBestLapTimeChange, typeof(bool), "Auto-switch on Best Lap Time change", CBVDisplayType.TOGGLE, ++Order));

            // Each threshold toggle pairs with a numeric entry further down whose key is the same
            // with VALUE_ inserted. GetBaseProfileFromContainer relies on that exact key pairing
            // to rebuild both fields.
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_FUEL", new ControlBindingValue(ItmBaseProfile.ShowLimitFuel, typeof(bool), "Auto-switch when Fuel below", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_ERS_LEVEL", new ControlBindingValue(ItmBaseProfile.ShowLimitERS, typeof(bool), "Auto-switch when ERS Level below", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_OIL_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperOilTemp, typeof(bool), "Auto-switch when Oil Temp above", CBVDisplayType.TOGGLE, ++Order));

            // The lower tyre limits are added for all four corners before any upper limit, so FL
            // to RR below take four consecutive order numbers, and the matching "above" toggles
            // take the next four.
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerFLTireTemp, typeof(bool), "Auto-switch when FL Tire Temp below", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerFRTireTemp, typeof(bool), "Auto-switch when FR Tire Temp below", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerRLTireTemp, typeof(bool), "Auto-switch when RL Tire Temp below", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerRRTireTemp, typeof(bool), "Auto-switch when RR Tire Temp below", CBVDisplayType.TOGGLE, ++Order));

            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperFLTireTemp, typeof(bool), "Auto-switch when FL Tire Temp above", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperFRTireTemp, typeof(bool), "Auto-switch when FR Tire Temp above", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperRLTireTemp, typeof(bool), "Auto-switch when RL Tire Temp above", CBVDisplayType.TOGGLE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperRRTireTemp, typeof(bool), "Auto-switch when RR Tire Temp above", CBVDisplayType.TOGGLE, ++Order));

            // Numeric thresholds are stored as int, with a display type that names the unit. The
            // profile values pass through unchanged, and no unit conversion happens here.
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_FUEL", new ControlBindingValue(ItmBaseProfile.ShowFuelThresholdInL, typeof(int), "Fuel Threshold", CBVDisplayType.LITERS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_ERS_LEVEL", new ControlBindingValue(ItmBaseProfile.ShowLimitERSPercentage, typeof(int), "ERS Threshold", CBVDisplayType.PERCENTAGE, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_OIL_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperOilThreshold, typeof(int), "Oil Temp Threshold", CBVDisplayType.CELSIUS, ++Order));

            // The lower and upper tyre threshold entries share the same labels, such as "FL Tire
            // Temp", so only the key and the order number tell them apart.
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerFLTireTempThreshold, typeof(int), "FL Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerFRTireTempThreshold, typeof(int), "FR Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerRLTireTempThreshold, typeof(int), "RL Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitLowerRRTireTempThreshold, typeof(int), "RR Tire Temp", CBVDisplayType.CELSIUS, ++Order));

            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperFLTireTempThreshold, typeof(int), "FL Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperFRTireTempThreshold, typeof(int), "FR Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RL_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperRLTireTempThreshold, typeof(int), "RL Tire Temp", CBVDisplayType.CELSIUS, ++Order));
            PrivateAdd2Container(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RR_C_TEMP", new ControlBindingValue(ItmBaseProfile.ShowLimitUpperRRTireTempThreshold, typeof(int), "RR Tire Temp", CBVDisplayType.CELSIUS, ++Order));

            //Command Fields
            PrivateAdd2Container(Container, "COMMAND_ITM_PARAM_VAL_CHANGED", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            // GetControlBindingContainer has already added these keys through
            // GetPageSettingsBindingContainer, so on that path they take the update branch of
            // PrivateAdd2Container and receive the same defaults again. Repeating them here also
            // lets this method work alone on a container that lacks them.
            PrivateAdd2Container(Container, "COMMAND_ITM_PARAM_THRESHOLD_CHANGED", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_UNIT_TEMPERATURE", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_UNIT_VOLUME", new ControlBindingValue(false, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
            PrivateAdd2Container(Container, "UI_ITM_PAGE_2_5_ENABLED", new ControlBindingValue(true, typeof(bool), null, null, null, CBVDisplayType.NULL, 0));
        }

        /// <summary>
        /// Builds a new profile from the five containers. Only the base container supplies
        /// IsEnabled. Every container, base or variant, is read by the same helper, so each
        /// sub-profile takes its fields only from its own container.
        /// </summary>
        public static ITMProfile GetProfileFromContainer(PCControlBindingValueContainer BaseSettings, PCControlBindingValueContainer BmeSettings, PCControlBindingValueContainer BentleySettings, PCControlBindingValueContainer GtswxSettings, PCControlBindingValueContainer FormV3Settings)
        {
            return new ITMProfile()
            {
                IsEnabled = GetBoolValueFromControlBindingValue(BaseSettings, "ITM_ENABLED"),
                BaseProfile = GetBaseProfileFromContainer(BaseSettings),
                BmeProfile = GetBaseProfileFromContainer(BmeSettings),
                BentleyProfile = GetBaseProfileFromContainer(BentleySettings),
                GtswxProfile = GetBaseProfileFromContainer(GtswxSettings),
                FormV3Profile = GetBaseProfileFromContainer(FormV3Settings)
            };
        }
        /// <summary>
        /// Reads each setting back by its key, and a missing key gives false or 0. An empty
        /// container therefore yields a profile with every toggle off and every number 0. The
        /// duration in seconds is multiplied by 1000, so 5 becomes 5000 ms. A container filled by
        /// GetControlBindingContainer never returns a negative page index, because negatives were
        /// stored as 0.
        /// </summary>
        private static ITMBaseProfile GetBaseProfileFromContainer(PCControlBindingValueContainer Container)
        {
            return new ITMBaseProfile
            {
                PageFavIDX = GetIntValueFromControlBindingValue(Container, "PAGEIDX_FAV"),
                PageAnalysisIDX = GetIntValueFromControlBindingValue(Container, "PAGE_ANALYSIS_IDX"),
                DisplayDurationInMs = 1000 * GetIntValueFromControlBindingValue(Container, "ITM_DISPLAY_DURATION"),

                ShowLapChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_LAP"),
                ShowPositionChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_POSITION"),

                ShowLimitFuel = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_FUEL"),
                ShowFuelThresholdInL = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_FUEL"),
                ShowLimitERS = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_ERS_LEVEL"),
                ShowLimitERSPercentage = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_ERS_LEVEL"),

                ShowDRSZoneChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_DRS_ZONE"),
                ShowDRSActive = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_DRS_ACTIVE"),
                ShowTCSettingChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_TC_SETTING"),
                ShowABSSettingChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_ABS_SETTING"),
                ShowEngineMappingChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_ENGINE_MAPPING"),

                ShowLimitUpperOilTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_OIL_TEMP"),
                ShowLimitUpperOilThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_OIL_TEMP"),
                ShowBrakeBiasChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_BRAKE_BIAS"),

                ShowBestLapTimeChange = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_VAL_CHANGED_BEST_LAP_TIME"),

                ShowLimitLowerFLTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FL_C_TEMP"),
                ShowLimitLowerFLTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FL_C_TEMP"),
                ShowLimitLowerFRTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_FR_C_TEMP"),
                ShowLimitLowerFRTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_FR_C_TEMP"),
                ShowLimitLowerRLTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RL_C_TEMP"),
                ShowLimitLowerRLTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RL_C_TEMP"),
                ShowLimitLowerRRTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_TYRE_RR_C_TEMP"),
                ShowLimitLowerRRTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_TYRE_RR_C_TEMP"),

                ShowLimitUpperFLTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FL_C_TEMP"),
                ShowLimitUpperFLTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FL_C_TEMP"),
                ShowLimitUpperFRTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_FR_C_TEMP"),
                ShowLimitUpperFRTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_FR_C_TEMP"),
                ShowLimitUpperRLTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RL_C_TEMP"),
                ShowLimitUpperRLTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RL_C_TEMP"),
                ShowLimitUpperRRTireTemp = GetBoolValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_TYRE_RR_C_TEMP"),
                ShowLimitUpperRRTireTempThreshold = GetIntValueFromControlBindingValue(Container, "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE_TYRE_RR_C_TEMP")
            };
        }

        /// <summary>
        /// Returns false for a missing key instead of throwing, so a profile can be read from a
        /// partly filled container. A null Container throws when ContainsKey is called on it.
        /// </summary>
        public static bool GetBoolValueFromControlBindingValue(PCControlBindingValueContainer Container, string Key)
        {
            if (!Container.ContainsKey(Key))
                return false;
            return Container[Key].BoolValue;
        }
        /// <summary>
        /// Does the same lookup as the bool reader, with 0 as the result for an absent key.
        /// </summary>
        public static int GetIntValueFromControlBindingValue(PCControlBindingValueContainer Container, string Key)
        {
            if (!Container.ContainsKey(Key))
                return 0;
            return Container[Key].IntValue;
        }
        /// <summary>
        /// Finds the name of a FS_ITM_PARAM_ID value by walking all defined values. A value not
        /// defined in the enum, such as an integer cast to it, returns "EMPTY" instead of a name.
        /// </summary>
        private static string PrivateParamNameGet(FS_ITM_PARAM_ID paramId)
        {
            string paramName = "EMPTY";
            // Enum.GetValues returns the values as objects, so each one is cast back before the
            // comparison.
            foreach (var id in Enum.GetValues(typeof(FS_ITM_PARAM_ID)))
            {
                if ((FS_ITM_PARAM_ID)id == paramId)
                {
                    paramName = Enum.GetName(typeof(FS_ITM_PARAM_ID), paramId);
                    break;
                }
            }

            return paramName;
        }

        /// <summary>
        /// This is the single write path for every entry above. A null value is dropped. For an
        /// existing key, the entry object stays in place and receives the new value through
        /// SetValueFromControlBinding, unless the new value's display type is LED_REVANDFLAG, in
        /// which case the entry is left untouched. Only an absent key stores the passed object
        /// itself.
        /// </summary>
        private static void PrivateAdd2Container(PCControlBindingValueContainer Container, string key, ControlBindingValue Value)
        {
            if (Value == null)
                return;

            if (Container.ContainsKey(key))
            {
                //Always set value except LED-Displays because those values only updates if timer expired (values must be cached)
                //BIG ASSUMPTION here > any LED Display in ControlBinding will be hardcoded in "PCControlBindingPropertyContainer.TiLedType"
                //see "PCControlBindingValueContainer.PrivateOnValueSet" how its handled
                if (Value.DisplayType != CBVDisplayType.LED_REVANDFLAG)
                    Container[key].SetValueFromControlBinding(Value);
            }
            else
            {
                // The passed ControlBindingValue becomes the stored entry, so later writes to this
                // key modify this same object instead of replacing it.
                Container.TryAdd(key, Value);
            }
        }

    }
}
