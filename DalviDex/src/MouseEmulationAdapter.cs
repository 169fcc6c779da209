/*
 * Copies a wheel's mouse-emulation choices from the device SDK into the MouseEmulationModel taken
 * from JalnerioDeviceInstanceCreator, adds fixed cursor-speed limits and the steering wheel
 * identity, and returns that model.
 */
namespace DalviDex
{
    using DalviDex.Model;

    public class MouseEmulationAdapter
    {
        public static MouseEmulationModel PopulateSteeringWheelMouseData(FSDevice? m_device, string steeringWheelId)
        {
            MouseEmulationModel mouseEmulationModel = JalnerioDeviceInstanceCreator.Instance.MouseEmulation;

            // Without WheelMouseEmulation data, the emulation fields keep whatever the model
            // already held, and only the limits and wheel identity below are written. Each
            // selected control contributes its Button, or null when nothing is selected.
            if (m_device.Sdk.WheelMouseEmulation != null)
            {
                mouseEmulationModel.IsHotkeyEnabled = m_device.Sdk.WheelMouseEmulation.IsHotkeyEnabled;
                mouseEmulationModel.IsMouseEmulationEnabled = m_device.Sdk.WheelMouseEmulation.IsMouseEmulationEnabled;
                mouseEmulationModel.Hotkey = m_device.Sdk.WheelMouseEmulation.SelectedHotkey?.Button;
                mouseEmulationModel.LeftKey = m_device.Sdk.WheelMouseEmulation.SelectedLeftClick?.Button;
                mouseEmulationModel.RightKey = m_device.Sdk.WheelMouseEmulation.SelectedRightClick?.Button;
                mouseEmulationModel.MiddleKey = m_device.Sdk.WheelMouseEmulation.SelectedMiddleClick?.Button;
                mouseEmulationModel.XAxis = m_device.Sdk.WheelMouseEmulation.SelectedXAxis?.Button;
                mouseEmulationModel.YAxis = m_device.Sdk.WheelMouseEmulation.SelectedYAxis?.Button;
                mouseEmulationModel.WheelAxis = m_device.Sdk.WheelMouseEmulation.SelectedWheelAxis?.Button;
                mouseEmulationModel.HasSteeringWheelVariant = m_device.Sdk.HasSteeringWheelVariant;
                // Speeds below 2, the slider minimum, become 15; for example, 0 gives 15 and 20
                // stays 20.
                mouseEmulationModel.MouseSpeed = m_device.Sdk.WheelMouseEmulation.MouseSpeed < 2 ? 15 : m_device.Sdk.WheelMouseEmulation.MouseSpeed;
            }

            // The cursor speed slider runs from 2 to 30 in steps of 2.
            mouseEmulationModel.MinCursorSpeed = 2;
            mouseEmulationModel.MaxCursorSpeed = 30;
            mouseEmulationModel.CursorSpeedDivisions = 2;
            mouseEmulationModel.SteeringWheelTypeId = steeringWheelId;
            mouseEmulationModel.SteeringWheelModuleType = m_device.Sdk.SteeringWheelModuleType;
            mouseEmulationModel.SteeringWheelType = m_device.Sdk.SteeringWheelType;
            return mouseEmulationModel;
        }
    }
}
