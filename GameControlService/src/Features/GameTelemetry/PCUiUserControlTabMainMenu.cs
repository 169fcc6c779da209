/*
 * Holds the bindable state for a main menu tab: the running game's banner, its status opacity,
 * telemetry warning flags, version text and the commands behind its buttons. Each property setter
 * stores its value, then raises OnPropertyChanged with the property's name so bound views refresh.
 * GameBannerSet is the entry point that switches the banner between the idle look and the image,
 * title and ids looked up for a game. The browser command is built lazily on first read and hands
 * whatever string it receives to the shell.
 */
using System.Diagnostics;
using System;

namespace GameControlService.Features.GameTelemetry
{
    public class PCUiUserControlTabMainMenu : PCUiModelBase
    {
        /// <summary>
        /// Created when the class is first used; the constructor is also public, so other instances
        /// can exist apart from this one.
        /// </summary>
        public static PCUiUserControlTabMainMenu Instance = new PCUiUserControlTabMainMenu();
         
        private string m_GameBannerImage;
        private string m_GameBannerTitle;
        private string m_TelemtryDataSendInterval;
        private string m_FanalabVersion;
        private bool m_MomoMode;
        private double m_OpacityGameStatus;
        private bool m_IconTelemetryWarningVisibility;
        private bool m_TelemetryWarningVisibility;
        private System.Windows.Input.ICommand m_ImageClickLaunchBrowser;
        private System.Windows.Input.ICommand m_ButtonLaunchDashboard;
        private System.Windows.Input.ICommand m_ButtonRefreshDevices;
        /// <summary>
        /// -1 in both ids means no game is set, and GameBannerSet puts this value back when given
        /// an empty name.
        /// </summary>
        private int m_GameBannerMajorId = -1;
        private int m_GameBannerMinorId = -1;
        private string m_TextblockWarning = "";

        /// <summary>
        /// Sets the idle look on the fields directly, so no change notifications are raised here;
        /// opacity 0.3 dims the status, against the 1.0 used once a game is found.
        /// </summary>
        public PCUiUserControlTabMainMenu()
        {
            m_OpacityGameStatus = 0.3;
            m_GameBannerTitle = "No game running";
            m_GameBannerImage = @"image\no_game.png";
            m_IconTelemetryWarningVisibility = false;
        }

        /// <summary>
        /// An empty name resets every banner property to the idle look and hides both telemetry
        /// warnings. Any other name loads the game config and copies the entry at the index found
        /// by matching the exe field. Both paths return true.
        /// </summary>
        public Boolean GameBannerSet(String GameExeName) 
        {
            if (GameExeName == "") 
            {
                GameBannerImage = @"image\no_game.png";
                GameBannerTitle = "No Game Running";
                GameBannerMajorId = -1;
                GameBannerMinorId = -1;
                OpacityGameStatus = 0.3;
                IconTelemetryWarningVisibility = false;
                TelemetryWarningVisibility = false;
                return true;
            }
            
            // A new config object is built and initialized on each call, so nothing from an
            // earlier lookup is reused.
            PCXmlFileGameConfig GameConfigFile = new PCXmlFileGameConfig();
            GameConfigFile.Initialize();
            int index = GameConfigFile.GameIndexGet("exe",GameExeName);
            // The four lists are read at the same index, so they are treated as parallel, with one
            // position per game.
            GameBannerImage = GameConfigFile.ImageLogoList[index];
            GameBannerTitle = GameConfigFile.TitleList[index];
            GameBannerMajorId = GameConfigFile.MajorIdList[index];
            GameBannerMinorId = GameConfigFile.MinorIdList[index];
            // Full opacity marks a running game; on this path both warning flags keep whatever
            // values they already had.
            OpacityGameStatus = 1.0;
            return true;
        }

        public Int32 GameBannerMajorId
        {
            get { return m_GameBannerMajorId; }
            set { 
                // Each setter raises the event even when the new value equals the old one.
                m_GameBannerMajorId = value;
                OnPropertyChanged("GameBannerMajorId");
            }
        }

        public Int32 GameBannerMinorId
        {
            get { return m_GameBannerMinorId; }
            set
            {
                m_GameBannerMinorId = value;
                OnPropertyChanged("GameBannerMinorId");
            }
        }

        public String GameBannerImage
        {
            get { return m_GameBannerImage; }
            set { 
                m_GameBannerImage = value;
                OnPropertyChanged("GameBannerImage");
            }
        }
        public String GameBannerTitle
        {
            get { return m_GameBannerTitle; }
            set { 
                m_GameBannerTitle = value;
                OnPropertyChanged("GameBannerTitle");

            }
        }

        public String TelemtryDataSendInterval
        {
            get { return m_TelemtryDataSendInterval; }
            set { 
                m_TelemtryDataSendInterval = value;
                OnPropertyChanged("TelemtryDataSendInterval");
            }
        }

        public String FanalabVersion
        {
            get { return m_FanalabVersion; }
            set {
                m_FanalabVersion = value;
                OnPropertyChanged("FanalabVersion");
            }
        }

        public Boolean MomoMode
        {
            get { return m_MomoMode; }
            set {
                m_MomoMode = value; 
                OnPropertyChanged("MomoMode");
            }

        
        }

        public String TextblockWarning
        {
            get { return m_TextblockWarning; }
            set { 
                m_TextblockWarning = value;
                OnPropertyChanged("TextblockWarning");
            }
        }

        public double OpacityGameStatus
        {
            get { return m_OpacityGameStatus; }
            set { 
                m_OpacityGameStatus = value;
                OnPropertyChanged("OpacityGameStatus");
            }
        }

        public Boolean IconTelemetryWarningVisibility
        {
            get { return m_IconTelemetryWarningVisibility; }
            set {
                m_IconTelemetryWarningVisibility = value;
                OnPropertyChanged("IconTelemetryWarningVisibility");
            }
        }

        public Boolean TelemetryWarningVisibility
        {
            get { return m_TelemetryWarningVisibility; }
            set
            {
                m_TelemetryWarningVisibility = value;
                OnPropertyChanged("TelemetryWarningVisibility");
            }
        }

        public System.Windows.Input.ICommand ImageClickLaunchBrowser
        {
            get {
                if (m_ImageClickLaunchBrowser == null)
                {
                    // Created on the first read only; later reads return the same relay instance.
                    m_ImageClickLaunchBrowser = new PCUiCommandRelay(PrivateLaunchBrowser);
                }
                return m_ImageClickLaunchBrowser;
            }

        }


        /// <summary>
        /// The command parameter is cast to String before the try block, so a non-string argument
        /// throws InvalidCastException there. With UseShellExecute set, the shell opens the string
        /// with its default handler, such as a browser for a web address.
        /// </summary>
        private void PrivateLaunchBrowser(object Url)
        {
            using (Process browser = new Process())
            {
            browser.StartInfo.UseShellExecute = true;
            browser.StartInfo.FileName = (String)Url;
            try {        
                browser.Start();
            } catch (Exception e){
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlTabMainMenu::PrivateLaunchBrowser | Browser.Start() Failed! " + e.Message.ToString() );    
            }
            }
        }
        public System.Windows.Input.ICommand ButtonLaunchDashboard
        {
            get { 
                return m_ButtonLaunchDashboard;
            }
        }

        private void PrivateLaunchDashboard()
        {
            
        }

        /// <summary>
        /// Unlike the other commands, this one can be assigned from outside. Its setter raises no
        /// change notification, so views bound before the assignment are not told of it.
        /// </summary>
        public System.Windows.Input.ICommand CommandButtonRefreshDevices
        {
            get
            {
                return m_ButtonRefreshDevices;
            }
            set { 
                m_ButtonRefreshDevices = value;
            }
        }

        
    }




}
