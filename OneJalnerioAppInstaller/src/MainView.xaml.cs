/*
 * Code-behind for the setup window: its handlers copy the user's choices into a MainViewModel and
 * call its start, install, uninstall and update actions. The install folder starts at a fixed
 * default, and the Default button is shown only while the path differs from it. Uninstall and
 * Update either hand over to the view model or, when it holds an uninstaller command line, split
 * that line, run it as a separate process and wait. While that process runs, the window is moved
 * aside using a saved left position.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WixSharp;
using WixSharp.Helpers;

public partial class MainView : Window
{
	private MainViewModel viewModel = null;
	/// <summary>
	/// The default-path handlers compare against this exact string and restore it.
	/// </summary>
	string defaultInstallation = @"C:\Program Files\Jalnerio";
	/// <summary>
	/// HideInstallerWindow saves the left position here and ShowInstallerWindow puts it back, so
	/// the two must be called as a pair.
	/// </summary>
	double saveLeft;

	public MainView(BootstrapperApplication bootstrapper)
	{
		InitializeComponent();
		// The view model becomes the binding source, and each handler below checks it for null
		// before use.
		this.DataContext = viewModel = new MainViewModel(bootstrapper);
		if (viewModel != null)
		{
			viewModel.InstallPath = defaultInstallation;
			txtInstallationPath.Text = defaultInstallation;
		}
		// Display license agreement
		MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(WixSharp.Properties.Resources.eula));
		// Loading into Selection replaces the box's selected range with the RTF text, which was
		// read with the system's default code page.
		txtLicenseAgreement.Selection.Load(stream, DataFormats.Rtf);

		// Finish setting up the Install button
		System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
		Win32Tools.LoadImage(IntPtr.Zero, "#106", 1, System.Windows.Forms.SystemInformation.SmallIconSize.Width, System.Windows.Forms.SystemInformation.SmallIconSize.Height, 0),
		Int32Rect.Empty,
		BitmapSizeOptions.FromEmptyOptions());
		// The Install button's content becomes a horizontal panel holding the small icon, then the
		// word Install with a 5-unit left margin.
		StackPanel stackWithBitmapAndText = new StackPanel() { Orientation = Orientation.Horizontal};
		stackWithBitmapAndText.Children.Add(new System.Windows.Controls.Image() { Source = bitmapSource, Stretch = Stretch.None});
		stackWithBitmapAndText.Children.Add(new TextBlock() { Text = "Install", Margin = new Thickness(5, 0, 0, 0) });
		btnInstall.Content = stackWithBitmapAndText;
		// Setup the progress bars
		installProgressBar.Minimum = 0;
		// Both bars span 0 to 100, and WPF coerces any value outside that range to the nearer end.
		installProgressBar.Maximum = 100;
		uninstallProgressBar.Minimum = 0;
		uninstallProgressBar.Maximum = 100;
	}

	private void Window_MouseDown(object sender, MouseButtonEventArgs e)
	{
		// DragMove needs the left button held down, so other buttons are ignored.
		if (e.ChangedButton == MouseButton.Left)
			this.DragMove();
	}


	private void Continue_Click(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			viewModel.StartExecute(txtInstallationPath.Text);
		}
	}

	private void Change_Click(object sender, RoutedEventArgs e)
	{
		var dialog = new System.Windows.Forms.FolderBrowserDialog();
		var result = dialog.ShowDialog();

		// Cancelling the dialog leaves the path unchanged; any chosen folder shows the Default
		// button, even one equal to the default.
		if (result == System.Windows.Forms.DialogResult.OK && viewModel != null)
		{
			viewModel.InstallPath = dialog.SelectedPath;
			viewModel.DefaultVisible = true;
		}
	}

	private void License_Click(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			// Install is enabled only while the licence box is ticked.
			viewModel.IsInstallEnabled = chkLicense.IsChecked.Value;
		}
	}

	private void Install_Click(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			viewModel.InstallExecute();
		}
	}

	private void Uninstall_Click(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			try
			{
				// With no uninstaller command line, the view model performs the uninstall itself;
				// otherwise the command runs as an external program.
				if (viewModel.uninstallerCmd == null || (viewModel.uninstallerCmd.Length == 0))
				{
					viewModel.UninstallExecute();
				}
				else
				{
					Process proc = new Process();

					// First separate the command line into its two parts
					int iFileEnd = -1;

					// Is the first character a quote?
					if (viewModel.uninstallerCmd.IndexOf('\"') == 0)
						// Yes - find the next quote
						iFileEnd = viewModel.uninstallerCmd.IndexOf('\"', 1) + 1;
					else
						// No - find the first space
						iFileEnd = viewModel.uninstallerCmd.IndexOf(' ');

					// Did we find a file ending?
					if (iFileEnd > 0)
					{
						proc.StartInfo.FileName = viewModel.uninstallerCmd.Substring(0, iFileEnd);
						// Arguments are set only when at least one character follows the
						// separator, so a single trailing space leaves them empty.
						if (iFileEnd < viewModel.uninstallerCmd.Length - 1)
							proc.StartInfo.Arguments = viewModel.uninstallerCmd.Substring(iFileEnd + 1, viewModel.uninstallerCmd.Length - iFileEnd - 1);
					}
					else
						proc.StartInfo.FileName = viewModel.uninstallerCmd;

					// Remove any items we've marked as stale prior to changing versions
					viewModel.RemoveStaleDependents();

					// Start the executable and wait
					proc.Start();

					// Hide the installer window while we're running
					HideInstallerWindow();
					// The wait blocks this window's thread until the uninstaller exits, so the
					// reset and restore below run only afterwards.
					proc.WaitForExit();
					proc.Dispose();

					// reset the view.
					viewModel.UninstallFinished();

					// restore the application window
					ShowInstallerWindow();
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a failed process start, is shown in a message box and the
				// window stays open.
				MessageBox.Show("Exception in Uninstall_Click(): " + ex.ToString());
			}
		}
	}

	private void Update_Click(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			try
			{
				// Set the registry flag to tell the uninstal we will be updating
				RegistryHelper.SetUpdateRegistryEntry();

				// The flag is already set here, so it is in place in both branches, including when
				// the view model runs the uninstall.
				if (viewModel.uninstallerCmd == null || (viewModel.uninstallerCmd.Length == 0))
				{
					viewModel.UninstallExecute();
				}
				else
				{
					Process proc = new Process();

					// First separate the command line into its two parts
					int iFileEnd = -1;

					// Is the first character a quote?
					if (viewModel.uninstallerCmd.IndexOf('\"') == 0)
						// Yes - find the next quote
						iFileEnd = viewModel.uninstallerCmd.IndexOf('\"', 1) + 1;
					else
						// No - find the first space
						iFileEnd = viewModel.uninstallerCmd.IndexOf(' ');

					// Did we find a file ending?
					if (iFileEnd > 0)
					{
						proc.StartInfo.FileName = viewModel.uninstallerCmd.Substring(0, iFileEnd);
						if (iFileEnd < viewModel.uninstallerCmd.Length - 1)
							proc.StartInfo.Arguments = viewModel.uninstallerCmd.Substring(iFileEnd + 1, viewModel.uninstallerCmd.Length - iFileEnd - 1);
					}
					else
						proc.StartInfo.FileName = viewModel.uninstallerCmd;

					// Remove any items we've marked as stale prior to changing versions
					viewModel.RemoveStaleDependents();

					// Start the executable and wait
					proc.Start();

					// Hide the installer window while we're running
					HideInstallerWindow();
					// Once the external uninstaller exits, UpdateFinished is called here rather
					// than UninstallFinished.
					proc.WaitForExit();
					proc.Dispose();

					// reset the view.
					viewModel.UpdateFinished();

					// restore the application window
					ShowInstallerWindow();
				}
			}
			catch (Exception ex)
			{
				// Clears the update flag so that a failed update does not leave it set.
				RegistryHelper.RemoveUpdateRegistryEntry();
				MessageBox.Show("Exception in Update_Click(): " + ex.ToString());
			}
		}
	}

	private void HideInstallerWindow()
	{
		saveLeft = this.Left;
		// Only Left changes; the window stays open and keeps its size.
		this.Left = -20588;
	}


	private void ShowInstallerWindow()
	{
		this.Left = saveLeft;
		// Zeroing the saved value means a second call without a new hide moves the window to 0.
		saveLeft = 0;
	}

	private void Restart_Click(object sender, RoutedEventArgs e)
	{
		// Make sure we have permissions to restart the system
		if (Win32Tools.EnablePrivilege("SeShutdownPrivilege", true))
			Win32Tools.RestartWindows();

		// Close runs whether or not the privilege was granted.
		Close();
	}

	private void Exit_Click(object sender, RoutedEventArgs e)
	{
		Close();
	}

	private void Default_Click(object sender, RoutedEventArgs e)
	{
		// Restores the default in both the text box and the view model, and hides the Default
		// button.
		txtInstallationPath.Text = defaultInstallation;
		if (viewModel != null)
		{
			viewModel.InstallPath = defaultInstallation;
			viewModel.DefaultVisible = false;
		}
	}

	private void txtInstallationPath_SelectionChanged(object sender, RoutedEventArgs e)
	{
		if (viewModel != null)
		{
			viewModel.InstallPath = txtInstallationPath.Text;
			// This runs on every selection or caret change, so InstallPath always matches the text
			// box.
			if (txtInstallationPath.Text != defaultInstallation)
				viewModel.DefaultVisible = true;
			else
				viewModel.DefaultVisible = false;
		}
	}
}
