/*
 * Small holders the save/load and preview code uses: the notification wrapper of the game-support
 * answer, the add-custom-car dialog state, the speed units of the settings dialog, and TuningMenu,
 * the XML record of a recommended tuning preset (read with XmlSerializer).
 */
namespace GameControlService.Features
{
    /// <summary>Carries one value to the subscribers of an event (published as JSON).</summary>
    public class Notification<T>
    {
        public Notification(T message)
        {
            Message = message;
        }

        public T Message { get; }
    }

    /// <summary>The car the add-custom-car dialog is filled with.</summary>
    public class PCUserControlDialogAddCustomCar : PCUiModelBase
    {
        private string m_CarId;
        private string m_CarIdFiltered;
        private string m_CarName;

        public static PCUserControlDialogAddCustomCar Instance = new();

        public string CarId { get => m_CarId; set { m_CarId = value; OnPropertyChanged("CarId"); } }
        public string CarIdFiltered { get => m_CarIdFiltered; set { m_CarIdFiltered = value; OnPropertyChanged("CarIdFiltered"); } }
        public string CarName { get => m_CarName; set { m_CarName = value; OnPropertyChanged("CarName"); } }
    }

    public class PCDialogViewModelKernel
    {
        /// <summary>Speed unit values of the settings flyout's UnitSpeed.</summary>
        public enum UnitsSpeed
        {
            kph = 0,
            mph = 1
        }
    }

    public class TuningMenu
    {
        public int APM;
        public int BIL;
        public int BLI;
        public int BRF;
        public int CBP;
        public int DEA;
        public int DPR;
        public int DRI;
        public int FEI;
        public int FF;
        public int FFS;
        public int FOR;
        public int FUL;
        public int INT;
        public string InStandardMode;
        public int MPS;
        public int NDP;
        public int NFR;
        public int NIN;
        public int ROT;
        public int SEN;
        public int SETUPIDX;
        public int SHO;
        public int SPR;
    }
}
