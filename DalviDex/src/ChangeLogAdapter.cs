/*
 * Answers the app's change-log request with the changelog.xml that the firmware update check
 * downloads into the public firmware folder, raised on ChangeLogEvent as its text.
 */
namespace DalviDex
{
    public class ChangeLogAdapter
    {
        public static event EventHandler<object> ChangeLogEvent;
        private readonly string changeLogPath = Path.Combine(Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Firmware", "changelog.xml"); // as FirmwareUpdateAdapter writes it

        public ChangeLogAdapter()
        {
        }

        public void GetChangeLog()
        {
            try
            {
                string changeLog = File.Exists(changeLogPath) ? File.ReadAllText(changeLogPath) : string.Empty;
                ChangeLogEvent?.Invoke(this, changeLog);
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("ChangeLogAdapter: GetChangeLog: " + ex.Message, true);
            }
        }
    }
}
