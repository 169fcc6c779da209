/*
 * Polls running processes once a second to report when a configured game launches or quits.
 * PrivateInitialize rebuilds the executable names from the XML game config. A launch run stores
 * the first running match in m_GameExeName and sets EventGameDetected. A quit run waits for that
 * name to vanish, clears the banner and sets EventGameStopped. A quit run therefore needs
 * GameExeName set, either by an earlier launch run or by the setter.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LogHelper;

namespace GameControlService.Features.GameTelemetry
{
    class PCThreadGameDetector : PCThreadBase
    {
        private AutoResetEvent m_EventGameDetected = new AutoResetEvent(false);
        private AutoResetEvent m_EventGameStopped = new AutoResetEvent(false);
        private List<string> m_GameExeNameList = null;
        private PCXmlFileGameConfig m_XmlGameConfig = null;
        /// <summary>
        /// Chooses the loop Run executes; each Start method sets it just before Start.
        /// </summary>
        private bool m_IsDetectingGameLaunch = false;
        private string m_GameExeName;

        public PCThreadGameDetector()
        {

        }

        public AutoResetEvent EventGameDetected
        {
            get { return m_EventGameDetected; }
            set { m_EventGameDetected = value; }
        }

        public AutoResetEvent EventGameStopped
        {
            get { return m_EventGameStopped; }
            set { m_EventGameStopped = value; }
        }

        public string GameExeName
        {
            get { return m_GameExeName; }
            set { m_GameExeName = value; }
        }

        public bool StartDetectGameLaunch()
        {
            if (!PrivateInitialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCThreadGameDetector::Start | PrivateInitialize() Failed!");
                return false;
            }

            m_IsDetectingGameLaunch = true;
            return Start();
        }

        public bool StartDetectGameQuit()
        {
            if (!PrivateInitialize())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCThreadGameDetector::Start | PrivateInitialize() Failed!");
                return false;
            }

            m_IsDetectingGameLaunch = false;
            return Start();
        }

        protected override void Run()
        {
            LOGGER.Trace(LOG_LEVEL.THREAD_GAME_DETECTOR, "PCThreadGameDetector::Run | START!");
            if (m_IsDetectingGameLaunch)
            {
                DetectStart();
            }
            else
            {
                DetectQuit();
            }
            LOGGER.Trace(LOG_LEVEL.THREAD_GAME_DETECTOR, "PCThreadGameDetector::Run | EXIT!");
        }

        public void RequestExit()
        {
            m_IsExitRequested = true;
        }

        /// <summary>
        /// Setting the stopped event before closing releases one thread waiting on it; the detected
        /// event is closed without being set.
        /// </summary>
        public void CloseEvents()
        {
            m_EventGameDetected.Close();
            m_EventGameStopped.Set();
            m_EventGameStopped.Close();
        }

        /// <summary>
        /// Rechecks each second until a match or an exit request. An exit request returns without
        /// any event. A match is signalled only if GameBannerSet accepts the name.
        /// </summary>
        private void DetectStart()
        {
            while (!PrivateFindGameFromList())
            {
                if (m_IsExitRequested)
                {
                    return;
                }
                Thread.Sleep(1000);
            }

            if (PCUiUserControlTabMainMenu.Instance.GameBannerSet(m_GameExeName))
            {
                m_EventGameDetected.Set();
            }
        }

        /// <summary>
        /// An exit request returns early, leaving the banner and EventGameStopped untouched.
        /// </summary>
        private void DetectQuit()
        {
            while (PrivateFindGame(m_GameExeName))
            {
                LOGGER.Trace(LOG_LEVEL.THREAD_GAME_DETECTOR, "PCThreadGameDetector::DetectQuit | Game Still Running (" + m_GameExeName + ")");
                if (m_IsExitRequested)
                {
                    return;
                }
                Thread.Sleep(1000);
            }

            LOGGER.Trace(LOG_LEVEL.THREAD_GAME_DETECTOR, "PCThreadGameDetector::DetectQuit | Game Exited (" + m_GameExeName + ")");
            PCUiUserControlTabMainMenu.Instance.GameBannerSet("");
            LOGGER.Trace(LOG_LEVEL.THREAD_GAME_DETECTOR, "PCThreadGameDetector::DetectQuit | Changed Title " + PCUiUserControlTabMainMenu.Instance.GameBannerTitle);
            m_EventGameStopped.Set();
        }

        /// <summary>
        /// Only games flagged Steam-installed or launch-via-exe contribute names, read from
        /// parallel config lists at the same index i. The list is replaced on each call, and the
        /// method always returns true.
        /// </summary>
        private bool PrivateInitialize()
        {
            m_XmlGameConfig = new PCXmlFileGameConfig();
            m_XmlGameConfig.Initialize();
            m_GameExeNameList = new List<string>();

            for (int i = 0; i < m_XmlGameConfig.Count; i++)
            {
                bool IsSteamBase = m_XmlGameConfig.IsSteamInstalledList[i];
                bool IsLaunchViaExe = m_XmlGameConfig.IsLaunchViaExeList[i];

                if (IsSteamBase || IsLaunchViaExe)
                {
                    foreach (string ExeName in m_XmlGameConfig.ExeNameListList[i])
                    {
                        m_GameExeNameList.Add(ExeName);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The first name in config order with a running process wins when several games run.
        /// </summary>
        private bool PrivateFindGameFromList()
        {
            for (int i = 0; i < m_GameExeNameList.Count; i++)
            {
                if (PrivateFindGame(m_GameExeNameList[i]))
                {
                    m_GameExeName = m_GameExeNameList[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// GetProcessesByName wants a bare name, so folder and extension are stripped first:
        /// C:\Games\Race.exe becomes Race.
        /// </summary>
        private bool PrivateFindGame(string Game)
        {
            Process[] FoundProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Game));
            foreach (Process FoundProcess in FoundProcesses)
            {
                FoundProcess.Dispose();
            }

            if (FoundProcesses.Length != 0)
            {
                return true;
            }

            return false;
        }
    }
}
