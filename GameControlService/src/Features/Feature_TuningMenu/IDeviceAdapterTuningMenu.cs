/*
 * Declares what a device adapter must offer for the tuning menu: availability checks, change
 * notification through an event handle or a callback, Aquire calls that return success flags, and
 * setters and getters.
 */
using DalviDex;

namespace GameControlService.Features.Feature_TuningMenu
{
	/// <summary>
	/// Interface for querying the device adapter about the status of the Tuning Menu feature
	/// or setting/querying the Tuning Menu's values.
	/// </summary>
	public interface IDeviceAdapterTuningMenu
	{
		bool IsAvaiable();
		bool DeviceSettingsChangedEventSubscribe(nint hEvent);
		bool RegisterTuningMenuDelegate(DelegateTuningMenuDataArrived TMCallback);
		bool AquireTMData();
		bool AquireCBP();
		bool AquireFFS();
		void SetCBP(int CBP);
		bool AquireTorqueMode();
		bool AquireMaximumTorque();
		void SetupPageSet(int Page);
		void DataReset();
		bool ToogleSimpleModeToogle();
		int TorqueModeGet();
		double MaximumTorqueGet();
		void RemoveWheel();
		/// <summary>
		/// Reads or writes the whole menu as one FeaturePropertyTuningMenu, and the setter reports
		/// success as a bool.
		/// </summary>
		FeaturePropertyTuningMenu TuningMenuDataGet();
		bool TuningMenuDataSet(FeaturePropertyTuningMenu TuningMenu);
		bool IsAutoSetupAvailable();
	}
}
