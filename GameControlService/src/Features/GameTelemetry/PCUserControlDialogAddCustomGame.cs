/*
 * Holds the state of the form for adding a custom game as one shared instance, and raises a change
 * notification through the base class on every property set so a bound view can update. Setting
 * the title, image path, launch ID or path, or the exe list, re-checks whether adding is allowed.
 * Any change to the exe list's contents also re-checks it. IsSteamGame switches the input label
 * between Steam ID and exe path, and Reset returns everything to its starting values between uses.
 */
using System.Collections.ObjectModel;

namespace GameControlService.Features.GameTelemetry;

public class PCUserControlDialogAddCustomGame : PCUiModelBase
{
    // Declare instance of this class (singleton pattern).
    public static PCUserControlDialogAddCustomGame Instance = new PCUserControlDialogAddCustomGame();

    // Declare private variables.
    private string m_GameTitle;
    private string m_GameImagePath;
    /// <summary>
    /// The list is built by this initializer before the constructor body runs, so the checks set
    /// off by the constructor's setters can read its Count.
    /// </summary>
    private ObservableCollection<string> m_GameExePathList = new ObservableCollection<string>();
    private bool m_GameImageAvailable;
    private string m_GameLaunchSteamIdOrExePath;
    private bool m_IsSteamGame;
    private string m_SteamOrExeLabel;
    private bool m_AddAllowed;

    // ........................................................

    // Prevent instances of this class from being constructed (singleton pattern).
    private PCUserControlDialogAddCustomGame()
    {
        IsSteamGame = true;
        AddAllowed = false;

        // Each of these setters runs the add check. With the list still empty, every check leaves
        // AddAllowed false.
        GameTitle = "";
        GameImagePath = "";
        GameLaunchSteamIdOrExePath = "";
        GameImageAvailable = false;
        // Items added, removed or cleared do not go through the GameExePathList setter, so this
        // handler is what re-checks AddAllowed for them.
        GameExePathList.CollectionChanged += PrivateCollectionChanged;
    }

    // ........................................................

    // Declare public properties.
    public string GameTitle { get { return m_GameTitle; } set { m_GameTitle = value; OnPropertyChanged("GameTitle"); PrivateCheckIfAddIsAllowed(); } }
    public string GameImagePath { get { return m_GameImagePath; } set { m_GameImagePath = value; OnPropertyChanged("GameImagePath"); PrivateCheckIfAddIsAllowed(); } }
    public bool GameImageAvailable { get { return m_GameImageAvailable; } set { m_GameImageAvailable = value; OnPropertyChanged("GameImageAvailable"); } }
    public string GameLaunchSteamIdOrExePath { get { return m_GameLaunchSteamIdOrExePath; } set { m_GameLaunchSteamIdOrExePath = value; OnPropertyChanged("GameLaunchSteamIdOrExePath"); PrivateCheckIfAddIsAllowed(); } }
    public ObservableCollection<string> GameExePathList { get { return m_GameExePathList; } set { if (m_GameExePathList != null) { m_GameExePathList.CollectionChanged -= PrivateCollectionChanged; } m_GameExePathList = value; if (m_GameExePathList != null) { m_GameExePathList.CollectionChanged += PrivateCollectionChanged; } OnPropertyChanged("GameExePathList"); PrivateCheckIfAddIsAllowed(); } }
    public bool IsSteamGame
    {
        get { return m_IsSteamGame; }
        set
        {
            m_IsSteamGame = value;
            // The label is set before IsSteamGame's own notification is raised, so a view sees the
            // new label first.
            if (m_IsSteamGame) { SteamOrExeLabel = "Via Steam ID:"; }
            else { SteamOrExeLabel = "Via Exe Path:"; }
            OnPropertyChanged("IsSteamGame");
        }
    }

    public string SteamOrExeLabel { get { return m_SteamOrExeLabel; } set { m_SteamOrExeLabel = value; OnPropertyChanged("SteamOrExeLabel"); } }
    public bool AddAllowed { get { return m_AddAllowed; } set { m_AddAllowed = value; OnPropertyChanged("AddAllowed"); } }

    // Public methods.
    public void Reset()
    {
        IsSteamGame = true;
        AddAllowed = false;

        GameTitle = "";
        GameImagePath = "";
        GameLaunchSteamIdOrExePath = "";
        GameImageAvailable = false;
        // Clear raises CollectionChanged, which runs the add check once more. With the title and
        // launch field already empty, it stays false.
        GameExePathList.Clear();
    }

    // ........................................................

    // If the required data is available then the ADD button can be enabled.
    private void PrivateCheckIfAddIsAllowed()
    {
        // Adding needs a title, a launch ID or path, and at least one exe path. The image path is
        // not required. For example, title "X", ID "123" and an empty list give false, and adding
        // one path gives true.
        AddAllowed = true;
        if (GameTitle == "" ||
            GameLaunchSteamIdOrExePath == "" ||
            GameExePathList.Count == 0)
        {
            AddAllowed = false;
        }
    }

    // When the exe list changes check then enable the ADD button if the required data is available.
    private void PrivateCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        PrivateCheckIfAddIsAllowed();
    }
}
