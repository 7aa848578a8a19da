/*
 * Runs a WPF wizard that prepares a removable drive: it writes a fresh SD_WLAN/CONFIG with the
 * Wi-Fi name, key, auto time and card version, extracts an embedded archive onto the drive, then
 * waits for the card to be ejected and reinserted and checks that the card removed
 * SHContentDistributor.js. Panels are switched with ChangeGrid, in this order: EULA, guidance,
 * slot select, the free space and version checks, Wi-Fi settings, and the KittingDialog.
 * Window_Loaded hooks WndProc so device arrivals and removals refresh the drive list and set
 * insertedDrive, which the kitting state machine polls. CheckFirmVersion fills versionInformation,
 * and ExecuteKitting copies it into the new CONFIG. The text input filters restore the last
 * accepted SSID or key from shared fields.
 */
using FlashAirSetupTool.Log;
using FlashAirSetupTool.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.IO;
using System.Windows.Shell;
using CommonUtility;
using System.Text;
using System.IO.Compression;

namespace FlashAirSetupTool
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Locale codes. They are the keys of localeDictionay and the only culture names
        /// CurrentCulture matches while it walks up the culture chain.
        /// </summary>
        private static string LOCALE_JA = "ja";
        private static string LOCALE_EN = "en";
        /// <summary>
        /// wParam values of WM_DEVICECHANGE. OnDeviceChanged acts only on arrival and
        /// remove-complete; the other values are ignored.
        /// </summary>
        private enum DBT
        {
            DBT_DEVICEARRIVAL = 0x8000,
            DBT_DEVICEQUERYREMOVE = 0x8001,
            DBT_DEVICEQUERYREMOVEFAILED = 0x8002,
            DBT_DEVICEREMOVEPENDING = 0x8003,
            DBT_DEVICEREMOVECOMPLETE = 0x8004,
        }

        /// <summary>
        /// Device types found in the dbcv_devicetype field. GetDriveLetter decodes only
        /// DBT_DEVTYP_VOLUME.
        /// </summary>
        private enum DBT_DEVTP
        {
            DBT_DEVTYP_OEM = 0x0000,
            DBT_DEVTYP_DEVNODE = 0x0001,
            DBT_DEVTYP_VOLUME = 0x0002,
            DBT_DEVTYP_PORT = 0x0003,
            DBT_DEVTYP_NET = 0x0004,
            DBT_DEVTYP_DEVICEINTERFACE = 0x0005,
            DBT_DEVTYP_HANDLE = 0x0006
        }

        /// <summary>
        /// Sequential layout lets Marshal.PtrToStructure copy the four uints from lParam in
        /// declaration order. The size and device type come first, so the type can be checked
        /// before the mask is trusted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public uint dbcv_size;
            public uint dbcv_devicetype;
            public uint dbcv_reserved;
            /// <summary>
            /// One bit per drive letter: bit 0 is A, bit 1 is B and so on. A mask of 0x10 therefore
            /// means E:.
            /// </summary>
            public uint dbcv_unitmask;
        }

        /// <summary>
        /// Window message ids tested in WndProc. WM_SHNOTIFY is matched but does nothing.
        /// </summary>
        private enum WM
        {
            WM_SHNOTIFY = 0x0401,
            WM_DEVICECHANGE = 0x0219,
        }

        /// <summary>
        /// Folder under the roaming application data path. It holds Setting.ini, where EULA
        /// acceptance is recorded.
        /// </summary>
        private const string AppFolderName = "Cdist-SetupTool";
        private const string SettingFileName = "Setting.ini";

        /// <summary>
        /// Full Vendor VERSION string from the selected card's CONFIG, for example
        /// "W1/16GB/4.00.01". It is empty when that check finds no file or no value. ExecuteKitting
        /// writes it into the replacement CONFIG so the card information carries over.
        /// </summary>
        private string versionInformation;

        /// <summary>
        /// Item source for ComboBox_Locale. The key is the locale code and the value is the display
        /// text.
        /// </summary>
        private Dictionary<string, string> localeDictionay = new Dictionary<string, string>
        {
            { LOCALE_JA, FlashAirSetupTool.Properties.Resources.COMBOBOX_LOCALE_JA },
            { LOCALE_EN, FlashAirSetupTool.Properties.Resources.COMBOBOX_LOCALE_EN }
        };

        /// <summary>
        /// Raises PropertyChanged so bound controls refresh. ShowSlotSelect sets it back to "ja"
        /// every time that panel opens.
        /// </summary>
        public string Locale
        {
            get
            {
                return locale;
            }

            set
            {
                locale = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Auto time choices for ComboBox_AutoTime. Keys are milliseconds (5*60*1000 = 300000 for
        /// five minutes) and 0 is the "no" entry. ExecuteKitting writes the AutoTime value as
        /// APPAUTOTIME.
        /// </summary>
        private Dictionary<int, string> autoTimeDictionay = new Dictionary<int, string>
        {
            { 0, FlashAirSetupTool.Properties.Resources.COMBOBOX_AUTOTIME_NO },
            { 5*60*1000, FlashAirSetupTool.Properties.Resources.COMBOBOX_AUTOTIME_5 },
            { 10*60*1000, FlashAirSetupTool.Properties.Resources.COMBOBOX_AUTOTIME_10 },
            { 30*60*1000, FlashAirSetupTool.Properties.Resources.COMBOBOX_AUTOTIME_30 }
        };

        private string locale;

        /// <summary>
        /// Letters and ASCII digits only. The * also lets the empty string match, so clearing a
        /// field is accepted and length is checked later by checkSSID and checkPassword.
        /// </summary>
        private string allowRegexPattern = @"^[a-zA-Z0-9]*$";
        /// <summary>
        /// Last text that passed allowRegexPattern. The change handlers restore it when new text is
        /// rejected, so it must be non-null before the first rejected keystroke.
        /// </summary>
        private string currentSsid;
        private string currentNetworkKeyPassword;
        /// <summary>
        /// Backing fields for the bound Ssid and NetworkKey properties.
        /// </summary>
        private string ssid;
        private string networkkey;

        /// <summary>
        /// Sets the title with the assembly version and makes the window its own DataContext, so
        /// XAML bindings reach Ssid, NetworkKey and Locale. The input filters are attached here in
        /// code.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.Title = FlashAirSetupTool.Properties.Resources.APPLICATION_TITLE + " " + string.Format(FlashAirSetupTool.Properties.Resources.APPLICATION_TITLE_VERSION, Assembly.GetExecutingAssembly().GetName().Version);
            this.DataContext = this;
            PasswordBox_NetworkKey.PasswordChanged += PasswordBox_NetworkKey_PasswordChanged;
            TextBox_NetworkKey.TextChanged += TextBox_NetworkKey_TextChanged;
            TextBox_SSID_NetworkKey.TextChanged += TextBox_SSID_NetworkKey_TextChanged;
        }

        /// <summary>
        /// Enables the EULA OK button only while the agree radio button is checked.
        /// </summary>
        private void Button_EULA_Agree_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(RadioButton_Agree.IsChecked == true)
            {
                Button_EULA_Ok.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables the EULA OK button once disagree is checked.
        /// </summary>
        private void Button_EULA_Disagree_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (RadioButton_Disagree.IsChecked == true)
            {
                Button_EULA_Ok.IsEnabled = false;
            }
        }

        /// <summary>
        /// Writes EULA=OK under [Preference] in Setting.ini, creating the folder first when needed.
        /// Write errors are swallowed, so the user still moves on to guidance and will see the EULA
        /// again at the next start.
        /// </summary>
        private void Button_EULA_Ok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string roamingFoloder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string appRoamingFolder = Path.Combine(roamingFoloder, AppFolderName);
            try
            {
                if (!Directory.Exists(appRoamingFolder))
                {
                    FileUtility.MakeDirectory(appRoamingFolder);
                }
                string settingPath = Path.Combine(appRoamingFolder, SettingFileName);

                IniFileUtility.WritePrivateProfileString("Preference", "EULA", "OK", settingPath);
            }
            catch (Exception)
            {

            }

            ChangeGrid(Grid_Guidance);
        }

        /// <summary>
        /// Returns false only when the roaming folder exists and Setting.ini has EULA exactly equal
        /// to "OK". A missing folder, missing key or any other value means the EULA is shown.
        /// </summary>
        private bool NeedShowEULA()
        {
            bool needShowEULA = true;
            string roamingFoloder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string appRoamingFolder = Path.Combine(roamingFoloder, AppFolderName);
            if (!Directory.Exists(appRoamingFolder))
            {
                return true;
            }
            string settingPath = Path.Combine(appRoamingFolder, SettingFileName);

            string eula= IniFileUtility.GetPrivateProfileString("Preference", "EULA", settingPath);
            if (!string.IsNullOrEmpty(eula))
            {
                if (eula.CompareTo("OK") == 0)
                {
                    needShowEULA = false;
                }
            }

            return needShowEULA;
        }

        /// <summary>
        /// Matches the OK button to the current radio state before showing the panel. If the EULA
        /// resource cannot be read, the text box gets null and stays empty.
        /// </summary>
        private void ShowEULA()
        {
            if (RadioButton_Agree.IsChecked == true)
            {
                Button_EULA_Ok.IsEnabled = true;
            }
            else
            {
                Button_EULA_Ok.IsEnabled = false;
            }

            string eula = null;
            try
            {
                eula = Properties.Resources.EULA;
            }
            catch(Exception)
            {
            }
            EULAText.Text = eula;

            ChangeGrid(Grid_EULA);
        }

        private void Button_Guidance_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowSlotSelect();
        }

        private void Button_KittingFinish_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_KittingFinish_Kit_Another_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowSlotSelect();
        }

        /// <summary>
        /// Does nothing useful without a selected drive and shows the driver error panel instead.
        /// Otherwise it checks free space first, then the firmware version, then the web version;
        /// the web check runs whatever the firmware check returned.
        /// </summary>
        private void Button_StartKitting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DriveData driveData = RemovableDriveList.SelectedItem as DriveData;
            if (driveData != null)
            {
                DeveloperLogger.Debug(string.Format("Selected Drive is [{0}]", driveData.Name));

                // MAX_SIZE is 2 GiB, so MAX_SIZE / 8 * 10 = 2684354560 bytes, which is 2.5 GiB. The
                // division is exact because 2^31 is a multiple of 8.
                long minimumFreeSpace = (FileUtility.MAX_SIZE / 8) * 10;               //2.5GB
                // Reads the selected drive again. If no drive info is available it gets 0 and
                // fails the 2.5 GiB test.
                long free = CheckDiskFreeSpace();
                if(free < minimumFreeSpace)
                {
                    string space = "2.5G";
                    ShowMessage(string.Format(FlashAirSetupTool.Properties.Resources.MESSAGE_LOWSPACE_ERROR, space));
                    return;
                }

                // Only SUCCESS opens the Wi-Fi settings. The two error results show a message
                // panel whose OK returns to slot select.
                VERSION_RESULT result = CheckFirmVersion(driveData.Name);
                switch (result)
                {
                    case VERSION_RESULT.SUCCESS:
                        ShowWirelessLanSetting();
                        break;
                    case VERSION_RESULT.NO_VERSION:
                        ShowMessage(FlashAirSetupTool.Properties.Resources.MESSAGE_NOVERSION_ERROR);
                        break;
                    case VERSION_RESULT.EARLIER_VERSION:
                        ShowMessage(FlashAirSetupTool.Properties.Resources.MESSAGE_EARLIERVERSION_ERROR);
                        break;
                    default:
                        break;
                }

                // Compares the card's CONFIG comment version with this tool's assembly version.
                // Only LATER_VERSION is acted on: its message panel replaces whichever panel the
                // firmware check just showed.
                VERSION_RESULT resultWeb = CheckWebVersion(driveData.Name);
                switch (resultWeb)
                {
                    case VERSION_RESULT.LATER_VERSION:
                        ShowMessage(FlashAirSetupTool.Properties.Resources.MESSAGE_NEWERVERSION_ERROR);
                        return;
                    default:
                        break;
                }
            }
            else
            {
                ChangeGrid(Grid_DriverError);
            }
        }

        private void Button_DriveError_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Message_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowSlotSelect();
        }

        /// <summary>
        /// Returns AvailableFreeSpace of the selected drive in bytes, or 0 when nothing is
        /// selected.
        /// </summary>
        private long CheckDiskFreeSpace()
        {
            long free = 0;
            DriveData driveData = RemovableDriveList.SelectedItem as DriveData;
            if (driveData != null)
            {
                DriveInfo info = new DriveInfo(driveData.Name);
                if (info != null)
                {
                    DeveloperLogger.Debug(string.Format("The available free space of {0} is {1}Bs.", info.Name, info.AvailableFreeSpace));

                    free = info.AvailableFreeSpace;
                }
            }
            return free;
        }

        public enum VERSION_RESULT
        {
            SUCCESS,
            NO_VERSION,
            EARLIER_VERSION,
            LATER_VERSION
        }

        /// <summary>
        /// Reads [Vendor] VERSION from CONFIG and compares its last seven characters, segment by
        /// segment, with the minimum 3.00.00. For example "W1/16GB/4.00.01" gives "4.00.01": 4 &gt;
        /// 3 returns SUCCESS. "W1/16GB/2.10.00" returns EARLIER_VERSION, and "3.00.00" passes
        /// because the last segment needs only to be &gt;=. A missing file, empty value, short
        /// string or non-numeric segment gives NO_VERSION.
        /// </summary>
        private VERSION_RESULT CheckFirmVersion(string driveName)
        {
            VERSION_RESULT ret = VERSION_RESULT.SUCCESS;

            string configFilePath = Path.Combine(driveName, "SD_WLAN", "CONFIG");

            try
            {
                // Cleared first so a value from an earlier card cannot survive a failed check.
                versionInformation = "";
                if (!File.Exists(configFilePath))
                {
                    ret = VERSION_RESULT.NO_VERSION;
                    return ret;
                }

                string version = IniFileUtility.GetPrivateProfileString("Vendor", "VERSION", configFilePath);

                if (string.IsNullOrEmpty(version))
                {
                    ret = VERSION_RESULT.NO_VERSION;
                    DeveloperLogger.Debug("There is no version information in config file.");
                    return ret;
                }

                // Version information format
                //
                // eg)
                // W1/16GB/4.00.01
                //

                // At version information, is adding card information.
                // So there is a need to get a version information string.
                //
                if (version.Length < 7)
                {
                    // Fewer than seven characters cannot hold the x.xx.xx suffix, and
                    // Substring(Length - 7) would throw.
                    ret = VERSION_RESULT.NO_VERSION;
                    DeveloperLogger.Debug(string.Format("The version information is invalid: {0}", version));
                    return ret;
                }

                // Stored before the comparison, so an older card also sets it; the kitting that
                // uses it is reached only after SUCCESS.
                versionInformation = version;

                string firmVersionMain = "3.00.00";
                string[] firmVersion = firmVersionMain.Split(new char[] { '.' });
                // Keeps the trailing "x.xx.xx" part, for example "4.00.01" from "W1/16GB/4.00.01".
                string v = version.Substring(version.Length - 7);
                string[] targetVersion = v.Split(new char[] { '.' });

                // versionLen is 3
                //
                for (int i = 0; i < targetVersion.Length && i < firmVersion.Length; i++)
                {
                    int target = int.Parse(targetVersion[i]);
                    int firm = int.Parse(firmVersion[i]);
                    // Leading segments decide only on a strict difference and otherwise fall
                    // through to the next one. The last segment passes on equality. If the loop
                    // ends without returning, ret is still SUCCESS.
                    if (i < targetVersion.Length - 1)
                    {
                        if (target > firm)
                        {
                            ret = VERSION_RESULT.SUCCESS;
                            return ret;
                        }
                        else if (target < firm)
                        {
                            ret = VERSION_RESULT.EARLIER_VERSION;
                            return ret;
                        }
                    }
                    else if (target >= firm)
                    {
                        ret = VERSION_RESULT.SUCCESS;
                        return ret;
                    }
                }
            }
            catch (Exception excep)
            {
                ret = VERSION_RESULT.NO_VERSION;
                DeveloperLogger.ErrorException("", excep);
                return ret;
            }

            return ret;
        }

        private VERSION_RESULT CheckWebVersion(string driveName)
        {
            VERSION_RESULT ret = VERSION_RESULT.SUCCESS;

            string configFilePath = Path.Combine(driveName, "SD_WLAN", "CONFIG");

            try
            {
                if (!File.Exists(configFilePath))
                {
                    ret = VERSION_RESULT.NO_VERSION;
                    return ret;
                }

                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string[] intVersion = version.Split(new char[] { '.' });

                string webVersion = null;

                // Reads with the system ANSI code page, the same encoding the INI helpers' file is
                // read in here.
                using (StreamReader sr = new StreamReader(configFilePath, System.Text.Encoding.Default))
                {
                    string FlashAirVersionComment = "FlashAir Version";
                    while (!sr.EndOfStream)
                    {
                        // Trimming first lets indented comment lines count. The empty check guards
                        // Substring(0, 1), which would throw on an empty line.
                        string str = sr.ReadLine().Trim();
                        if (!string.IsNullOrEmpty(str))
                        {
                            string firstOne = str.Substring(0, 1);
                            // Comment line starts with non string.
                            // The line that starts with "FlashAir Version" as a comment means file version.
                            //
                            if (firstOne.CompareTo("#") == 0 || firstOne.CompareTo(";") == 0)
                            {
                                int iFlashAirVersion = str.IndexOf(FlashAirVersionComment);
                                if (iFlashAirVersion != -1)
                                {
                                    // Takes the text after the marker, so "#FlashAir Version
                                    // 1.00.02" yields "1.00.02". The break means only the first
                                    // matching line counts.
                                    webVersion = str.Substring(iFlashAirVersion + FlashAirVersionComment.Length).Trim();
                                    break;
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(webVersion))
                {
                    ret = VERSION_RESULT.NO_VERSION;
                    return ret;
                }

                // Version format: x.xx.xx
                //
                string[] intTargetVersion = webVersion.Split(new char[] { '.' });

                // versionLen is 3
                //
                for (int i = 0; i < intTargetVersion.Length && i < intVersion.Length; i++)
                {
                    int target = int.Parse(intTargetVersion[i]);
                    int tool = int.Parse(intVersion[i]);
                    if (target > tool)
                    {
                        ret = VERSION_RESULT.LATER_VERSION;
                        return ret;
                    }
                    else if (target < tool)
                    {
                        ret = VERSION_RESULT.EARLIER_VERSION;
                        return ret;
                    }
                }
            }
            catch (Exception excep)
            {
                ret = VERSION_RESULT.NO_VERSION;
                DeveloperLogger.ErrorException("", excep);
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Binds a new copy of the drive list and selects the first row. A row container may not
        /// exist before layout, so UpdateLayout and ScrollIntoView force one before focusing it.
        /// The start button is enabled only when at least one drive is listed. Called on load and
        /// on each device arrival or removal.
        /// </summary>
        private void UpdateFlashAirList()
        {
            List<DriveData> drives = GetFlashAirDrive(FileUtility.GetDriveList());
            RemovableDriveList.ItemsSource = drives;

            if (RemovableDriveList.Items.Count > 0)
            {
                RemovableDriveList.SelectedIndex = 0;
                DataGridRow row = (DataGridRow)RemovableDriveList.ItemContainerGenerator.ContainerFromIndex(0);
                if(row == null)
                {
                    RemovableDriveList.UpdateLayout();
                    RemovableDriveList.ScrollIntoView(RemovableDriveList.Items[0]);
                    row = (DataGridRow)RemovableDriveList.ItemContainerGenerator.ContainerFromIndex(0);
                }
                if(row != null)
                {
                    row.Focusable = true;
                    row.Focus();
                    row.IsSelected = true;
                }

                Button_StartKitting.IsEnabled = true;
            }
            else
            {
                Button_StartKitting.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns to drive selection and resets the locale to "ja". It refocuses the first row but
        /// does not rebuild the list; that happens only on load and on device messages.
        /// </summary>
        private void ShowSlotSelect()
        {
            ChangeGrid(Grid_SlotSelect);
            ComboBox_Locale.ItemsSource = localeDictionay;

            Locale = LOCALE_JA;

            if (RemovableDriveList.Items.Count > 0)
            {
                DataGridRow row = (DataGridRow)RemovableDriveList.ItemContainerGenerator.ContainerFromIndex(0);
                if (row == null)
                {
                    RemovableDriveList.UpdateLayout();
                    RemovableDriveList.ScrollIntoView(RemovableDriveList.Items[0]);
                    row = (DataGridRow)RemovableDriveList.ItemContainerGenerator.ContainerFromIndex(0);
                }
                if (row != null)
                {
                    row.Focusable = true;
                    row.Focus();
                    row.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Shows the message panel. Its OK button leads back to slot select.
        /// </summary>
        private void ShowMessage(string message)
        {
            ChangeGrid(Grid_Message);
            TextBlock_Message.Text = message;
        }

        /// <summary>
        /// Walks from the current culture up through its parents until it reaches "ja" or "en". For
        /// example ja-JP becomes "ja" and en-GB becomes "en". The loop stops at the invariant
        /// culture, whose name is empty, and then returns the full current name, such as "fr-FR".
        /// </summary>
        private string CurrentCulture
        {
            get
            {
                string[] localeArray = new string[] { LOCALE_JA, LOCALE_EN };
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                while (culture != null)
                {
                    if (localeArray.Contains(culture.Name))
                    {
                        return culture.Name;
                    }
                    if (culture.Parent == null || string.IsNullOrEmpty(culture.Parent.Name))
                    {
                        break;
                    }
                    culture = culture.Parent;
                }
                return System.Globalization.CultureInfo.CurrentCulture.Name;
            }
        }

        /// <summary>
        /// Bound to the SSID text box. ExecuteKitting writes it as APPSSID only when it is
        /// non-empty.
        /// </summary>
        public string Ssid
        {
            get
            {
                return ssid;
            }

            set
            {
                ssid = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the key shown in TextBox_NetworkKey. A PasswordBox has no bindable Password, so
        /// ShowPassword and the OK handler copy values between this and PasswordBox_NetworkKey by
        /// hand.
        /// </summary>
        public string NetworkKey
        {
            get
            {
                return networkkey;
            }

            set
            {
                networkkey = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Plain property with no change notification. Window_Loaded sets it to 0, the "no" entry
        /// of autoTimeDictionay.
        /// </summary>
        public int AutoTime { get; set; }

        /// <summary>
        /// Shows the Wi-Fi panel and fills the auto time choices.
        /// </summary>
        private void ShowWirelessLanSetting()
        {
            ChangeGrid(Grid_WirelessLANSetting);
            ComboBox_AutoTime.ItemsSource = autoTimeDictionay;
        }

        /// <summary>
        /// Rejects any text outside allowRegexPattern by restoring currentSsid. The caret moves
        /// back by the number of characters added: with "abc" stored and "!" typed at the end, the
        /// text is "abc!" with SelectionStart 4, so 4 - (4 - 3) = 3. Setting Text raises
        /// TextChanged again with valid text, which stores the same value.
        /// </summary>
        private void TextBox_SSID_NetworkKey_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if ( Regex.IsMatch(textBox.Text, allowRegexPattern)==true)
            {
                currentSsid = textBox.Text;
            }
            else
            {
                int caret = textBox.SelectionStart - (textBox.Text.Length - currentSsid.Length); 
                textBox.Text = currentSsid;
                if (caret >= 0 && caret <= textBox.Text.Length)
                {
                    textBox.SelectionStart = caret;
                }
            }
        }

        /// <summary>
        /// Same filter for the visible key box. It shares currentNetworkKeyPassword with the
        /// PasswordBox handler, so both controls revert to one last accepted key.
        /// </summary>
        private void TextBox_NetworkKey_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if ( Regex.IsMatch(textBox.Text, allowRegexPattern) == true)
            {
                currentNetworkKeyPassword = textBox.Text;
            }
            else
            {
                int caret = textBox.SelectionStart - (textBox.Text.Length - currentNetworkKeyPassword.Length); 
                textBox.Text = currentNetworkKeyPassword;
                if (caret >= 0 && caret <= textBox.Text.Length)
                {
                    textBox.SelectionStart = caret;
                }
            }
        }

        /// <summary>
        /// Same filter for the hidden key. PasswordBox exposes no public caret, so it is read and
        /// set through reflection. Assigning Password raises PasswordChanged again with the
        /// accepted value. If the caret can't be read, start is 0 and the computed caret is passed
        /// as is.
        /// </summary>
        private void PasswordBox_NetworkKey_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (Regex.IsMatch(passwordBox.Password, allowRegexPattern) == true)
            {
                currentNetworkKeyPassword = passwordBox.Password;
            }
            else
            {
                int startPosition = GetSelection(passwordBox).start;
                int caret = startPosition - (passwordBox.Password.Length - currentNetworkKeyPassword.Length);
                passwordBox.Password = currentNetworkKeyPassword;
                SetSelection(passwordBox, caret, 0);
            }
        }

        /// <summary>
        /// Caret offset and selection length, in characters.
        /// </summary>
        struct Selection
        {
            public int start;

            public int length;
        }

        /// <summary>
        /// Gets the caret through non-public WPF members: the Selection property, the _textSegments
        /// field of its base type, then the first segment's Start and End positions and their
        /// Offset. Any missing member throws inside the try, which is logged, and the method
        /// returns zeros.
        /// </summary>
        private Selection GetSelection(PasswordBox passwordBox)
        {
            var passwordBoxType = passwordBox.GetType();
            var selection = new Selection();
            try
            {
                var property = passwordBoxType.GetProperty("Selection", BindingFlags.Instance | BindingFlags.NonPublic);
                object propertyValue = property.GetValue(passwordBox, null);
                var type = propertyValue.GetType();
                var field = type.BaseType.GetField("_textSegments", BindingFlags.Instance | BindingFlags.NonPublic);
                System.Collections.IEnumerable segments = (System.Collections.IEnumerable)field.GetValue(propertyValue);
                var first = segments.Cast<object>().FirstOrDefault();
                var firstType = first.GetType();
                var startPositionProperty = firstType.GetProperty("Start", BindingFlags.Instance | BindingFlags.NonPublic);
                var startPosition = startPositionProperty.GetValue(first, null);
                var startPositionType = startPosition.GetType();
                var offsetProperty = startPositionType.GetProperty("Offset", BindingFlags.Instance | BindingFlags.NonPublic);
                selection.start = (int)offsetProperty.GetValue(startPosition, null);
                var endPositionProperty = firstType.GetProperty("End", BindingFlags.Instance | BindingFlags.NonPublic);
                var endPosition = endPositionProperty.GetValue(first, null);
                selection.length = (int)offsetProperty.GetValue(endPosition, null) - selection.start;
            }
            catch (Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
            }
            return selection;
        }

        /// <summary>
        /// Calls the non-public Select(start, length) of PasswordBox. Failures are logged only.
        /// </summary>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            var passwordBoxType = passwordBox.GetType();
            try
            {
                var method = passwordBoxType.GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic);
                method.Invoke(passwordBox, new object[] { start, length });
            }
            catch (Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
            }
        }

        /// <summary>
        /// Copies the key from the PasswordBox when it is the visible control, then validates.
        /// ValidateSSID returns true on error. On success it runs the kitting dialog with the
        /// selected drive as its parameter and ExecuteKitting as the background task. After the
        /// dialog closes, only RESULT.SUCCESS opens the finish panel; any other result goes back to
        /// slot select.
        /// </summary>
        private void Button_WirelessLANSetting_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CheckBox_ShowPassword.IsChecked != true)
            {
                NetworkKey = PasswordBox_NetworkKey.Password;
            }

            string errorMessage;
            bool error = ValidateSSID(out errorMessage);
            if (error)
            {
                MessageBox.Show(errorMessage);
            }
            else
            {
                using (var kittingDialog = new KittingDialog())
                {
                    kittingDialog.Owner = this;
                    kittingDialog.BackgroundTask += ExecuteKitting;
                    kittingDialog.ShowDialog(RemovableDriveList.SelectedItem);
                    // Set whatever the result; it is seen only on the finish panel.
                    TextBlock_Guidance_Message.Text = String.Format(FlashAirSetupTool.Properties.Resources.MESSAGE_FINISH_GUIDANCE, Ssid);

                    if ((KittingDialog.RESULT)kittingDialog.BackgroundTaskResult == KittingDialog.RESULT.SUCCESS)
                    {
                        ChangeGrid(Grid_KittingFinish);
                    }
                    else
                    {
                        ShowSlotSelect();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when input is invalid, with the message to show. The SSID is tested first,
        /// so only one message appears at a time.
        /// </summary>
        private bool ValidateSSID(out string message)
        {
            message = "";

            if(checkSSID())
            {
                message = FlashAirSetupTool.Properties.Resources.ZZZ_MESSAGE_SSID_ERROR;
                return true;
            }
            else if(checkPassword())
            {
                message = FlashAirSetupTool.Properties.Resources.ZZZ_MESSAGE_PASSWORD_ERROR;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True (an error) when the SSID length is outside 1 to 32. A null Ssid passes.
        /// </summary>
        private bool checkSSID()
        {
            int count = 0;
            if (Ssid != null)
            {
                count = Ssid.Length;
                if(count < 1 || count > 32)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True (an error) when the key length is outside 8 to 64. The empty key set in
        /// Window_Loaded has length 0 and fails, while null passes.
        /// </summary>
        private bool checkPassword()
        {
            int count = 0;
            if (NetworkKey != null)
            {
                count = NetworkKey.Length;
                if(count < 8 || count > 64)
                {
                    return true;
                }
            }

            return false;
        }

        private void Button_WirelessLANSetting_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ShowSlotSelect();
        }

        private void CheckBox_ShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            ShowPassword(true);
        }

        private void CheckBox_ShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowPassword(false);
        }

        /// <summary>
        /// Copies the key from the control being hidden to the one being shown. Setting Password
        /// raises PasswordChanged, which runs the value through the filter again.
        /// </summary>
        private void ShowPassword(bool show)
        {
            if (show)
            {
                TextBox_NetworkKey.Visibility = Visibility.Visible;
                PasswordBox_NetworkKey.Visibility = Visibility.Collapsed;
                NetworkKey = PasswordBox_NetworkKey.Password;
            }
            else
            {
                TextBox_NetworkKey.Visibility = Visibility.Collapsed;
                PasswordBox_NetworkKey.Visibility = Visibility.Visible;
                PasswordBox_NetworkKey.Password = NetworkKey;
            }
        }

        /// <summary>
        /// Window hook. Device change errors are logged so they don't escape into the message loop.
        /// handled is never set and the result is zero, so every message still gets its usual
        /// processing.
        /// </summary>
        System.IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            switch ((WM)msg)
            {
                case WM.WM_DEVICECHANGE:
                    try
                    {
                        OnDeviceChanged(wParam, lParam);
                    }
                    catch (Exception excep)
                    {
                        DeveloperLogger.ErrorException("", excep);
                    }
                    break;
                case WM.WM_SHNOTIFY:
                    break;
            }
            return System.IntPtr.Zero;
        }

        /// <summary>
        /// Returns the lowest drive letter whose bit is set, or null when the device is not a
        /// volume or the mask is zero. Example: a mask of 0x0C (C and D) shifts past bits 0 and 1
        /// and gives "C:".
        /// </summary>
        private string GetDriveLetter(DEV_BROADCAST_VOLUME volume)
        {
            string driveLetter = null;
            if (volume.dbcv_devicetype == (uint)DBT_DEVTP.DBT_DEVTYP_VOLUME)
            {
                uint mask = volume.dbcv_unitmask;
                for (int i = 0; i < 100; i++)
                {
                    if ((mask & 0x01) == 0x01)
                    {
                        driveLetter = Char.ConvertFromUtf32('A' + i) + ":";
                        break;
                    }
                    else
                    {
                        mask >>= 1;
                    }
                }
            }

            return driveLetter;
        }

        /// <summary>
        /// Drive letter from the latest arrival message, written on the UI thread. The kitting loop
        /// clears it after the card is removed and waits in WAIT_INSERT until it is set again. The
        /// letter is not compared with the kitting drive.
        /// </summary>
        string insertedDrive;
        /// <summary>
        /// The hook needs the window handle, which exists only once the window has loaded, so it is
        /// added here rather than in the constructor. Defaults are then seeded before any typing,
        /// then the EULA or guidance is shown and the drive list filled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var target = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            target.AddHook(WndProc);

            // Setting Ssid updates the bound TextBox, whose TextChanged seeds
            // currentSsid in the same way.
            Ssid = "FlashAirSharp"; /*default value for sample at first*/
            // The key starts empty, so every card gets a key the user typed. An unchanged empty
            // Password raises no PasswordChanged, so currentNetworkKeyPassword is seeded here
            // before the user can type a rejected character.
            PasswordBox_NetworkKey.Password = NetworkKey = currentNetworkKeyPassword = "";
            ShowPassword(false);

            AutoTime = 0;

            if (NeedShowEULA())
            {
                ShowEULA();
            }
            else
            {
                ChangeGrid(Grid_Guidance);
            }

            UpdateFlashAirList();
        }

        /// <summary>
        /// Treats any arrival's lParam as a DEV_BROADCAST_VOLUME. A non-volume device fails the
        /// type test in GetDriveLetter and sets insertedDrive to null. Both arrival and removal
        /// refresh the list.
        /// </summary>
        private void OnDeviceChanged(System.IntPtr wParam, System.IntPtr lParam)
        {
            switch ((DBT)wParam.ToInt32())
            {
                case DBT.DBT_DEVICEARRIVAL:                     // Drive arrival (USB is inserted)
                    {
                        DEV_BROADCAST_VOLUME volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_VOLUME));
                        insertedDrive = GetDriveLetter(volume);
                        UpdateFlashAirList();
                        break;
                    }
                case DBT.DBT_DEVICEREMOVECOMPLETE:              // Drive removed (USB is ejected)
                    {
                        UpdateFlashAirList();
                        break;
                    }
            }
        }

        /// <summary>
        /// Background work for KittingDialog; UI changes go through the dialog's Dispatcher. It
        /// writes the files, ejects the card, then polls a state machine every 100 ms: WAIT_EJECT
        /// until the drive is gone, WAIT_INSERT until a volume arrives, then VALIDATE. It returns
        /// CANCEL when cancelled, or dialog.Result in FINISH. SHOW_RESULT has no case, so the loop
        /// idles there until Status becomes FINISH or cancellation is seen.
        /// </summary>
        object ExecuteKitting(object sender, object param, CancellationToken cts)
        {
            var driveData = param as DriveData;
            var dialog = sender as KittingDialog;

            dialog.Dispatcher.Invoke(() =>
            {
                dialog.ChangeGrid(dialog.Grid_Progress);
            });

            bool success = false;

            // The overload with a drive name does the file work. If it fails, the loop goes
            // straight to the second failure panel without ejecting.
            bool executeKittingSuccess = ExecuteKitting(driveData.Name);
            if (!executeKittingSuccess)
            {
                dialog.Dispatcher.Invoke(() =>
                {
                    dialog.ChangeGrid(dialog.Grid_Failed2);
                });
                dialog.Status = KittingDialog.STS.SHOW_RESULT;
            }
            else
            {
                if (dialog.Result == KittingDialog.RESULT.CANCEL)
                {
                    dialog.Status = KittingDialog.STS.FINISH;
                }
                else
                {
                    dialog.Dispatcher.Invoke(() =>
                    {
                        dialog.ChangeGrid(dialog.Grid_Before_Reject_FA);
                    });

                    // Status is set before ejecting so the first pass of the loop already waits
                    // for the drive to disappear.
                    dialog.Status = KittingDialog.STS.WAIT_EJECT;
                    Eject(driveData.Name);
                }
            }

            bool secondTry = false;

            while (true)
            {
                if (cts.IsCancellationRequested || dialog.Result == KittingDialog.RESULT.CANCEL)// check at every state
                {
                    return KittingDialog.RESULT.CANCEL;
                }

                switch (dialog.Status)
                {
                    case KittingDialog.STS.WAIT_EJECT:
                        // The drive list is read on the dispatcher thread. When the kitting
                        // drive's name is no longer listed, insertedDrive is cleared so only an
                        // arrival after the removal moves the loop on.
                        if (dialog.Dispatcher.Invoke<bool>(delegate
                        {
                            return (FileUtility.GetDriveList().Exists(x => x.Name == driveData.Name));
                        }) == false)
                        {
                            dialog.Status = KittingDialog.STS.WAIT_INSERT;
                            this.insertedDrive = null;
                        }
                        break;
                    case KittingDialog.STS.WAIT_INSERT:
                        if (!string.IsNullOrEmpty(insertedDrive))
                        {
                            dialog.Status = KittingDialog.STS.VALIDATE;
                        }
                        break;
                    case KittingDialog.STS.VALIDATE:
                        dialog.Dispatcher.Invoke(() =>
                        {
                            dialog.ChangeGrid(dialog.Grid_Validating);
                        });
                        // The card removes this script when it finishes processing; VALIDATE
                        // treats its absence as success.
                        string shContentDistributor = Path.Combine(driveData.Name, "SD_WLAN", "js", "SHContentDistributor.js");

                        const int retryCount = 30;

                        // Thirty one-second steps. The file is checked at i = 5, 10, … 30, six
                        // checks in about 30 seconds. A success breaks out before that step's
                        // sleep.
                        for (int i = 1; i <= retryCount; i++)
                        {
                            if (cts.IsCancellationRequested || dialog.Result == KittingDialog.RESULT.CANCEL)// check at every state
                            {
                                return KittingDialog.RESULT.CANCEL;
                            }

                            if ((i % 5) == 0)
                            {
                                // check file removal every 5 sec
                                //
                                if (!File.Exists(shContentDistributor))
                                {
                                    DeveloperLogger.Debug("tool file is not found. Success Kitting!");
                                    success = true;
                                    break;
                                }
                                else
                                {
                                    DeveloperLogger.Debug("tool file is found. So not complete Kitting");
                                }
                            }
                            // back again to polling.
                            System.Threading.Thread.Sleep(1000);
                        }

                        // The first failure shows Failed1, ejects and restarts from WAIT_EJECT for
                        // one more insert. The second sets RETRY and shows Failed2. secondTry is
                        // local, so each run allows exactly one repeat.
                        if (!success)
                        {
                            if (!secondTry)
                            {
                                secondTry = true;

                                dialog.Status = KittingDialog.STS.WAIT_EJECT;
                                dialog.Dispatcher.Invoke(() =>
                                {
                                    dialog.ChangeGrid(dialog.Grid_Failed1);
                                });
                                Eject(driveData.Name);
                            }
                            else
                            {
                                dialog.Dispatcher.Invoke(() =>
                                {
                                    dialog.ChangeGrid(dialog.Grid_Failed2);
                                });
                                dialog.Status = KittingDialog.STS.SHOW_RESULT;
                                dialog.Result = KittingDialog.RESULT.RETRY;
                            }
                        }
                        else
                        {
                            // On success it shows the success panel and ejects the card. The loop
                            // then idles in SHOW_RESULT.
                            dialog.Dispatcher.Invoke(() =>
                            {
                                dialog.ChangeGrid(dialog.Grid_Success);
                            });

                            dialog.Status = KittingDialog.STS.SHOW_RESULT;
                            Eject(driveData.Name);
                        }
                        break;
                    case KittingDialog.STS.FINISH:
                        return dialog.Result;
                }
                // Polling interval for the whole state machine.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Prepares the drive in a fixed order: the autoplay folder, a hidden SD_WLAN, CONFIG
        /// replaced from the template with the settings added, the archive extracted over the
        /// drive, and TMP written last. Each failure is logged and returns false, leaving whatever
        /// was already written.
        /// </summary>
        private bool ExecuteKitting(string driveName)
        {
            string sdWlan = Path.Combine(driveName, "SD_WLAN");
            string configPath = Path.Combine(sdWlan, "CONFIG");
            string tmpPath = Path.Combine(sdWlan, "TMP");

            // A false result from FileUtility.MakeDirectory aborts kitting before anything on the
            // card is changed.
            if (!FileUtility.MakeDirectory(Path.Combine(driveName, "autoplay")))
            {
                DeveloperLogger.Debug("autoplay folder can't be made.");
                return false;
            }

            try
            {
                FileUtility.MakeDirectory(sdWlan);
                DirectoryInfo sdWlanDirectory = new DirectoryInfo(sdWlan);
                // Assigning replaces the folder's whole attribute set with Hidden alone.
                sdWlanDirectory.Attributes = FileAttributes.Hidden;
            }
            catch (Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
                return false;
            }

            try
            {
                if (File.Exists(configPath)) // exist case is only at rewirte.
                {
                    File.Delete(configPath);
                }
                // At first, create blank CONFIG file (because need to create from binary file)
                File.WriteAllBytes(configPath, Properties.Resources.CONFIG);
            }
            catch (Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
                return false;
            }

            try
            {
                // An empty SSID or key is not written, so the template's value for that key, if
                // any, stays in CONFIG.
                if (!string.IsNullOrEmpty(Ssid))
                {
                    if (!IniFileUtility.WritePrivateProfileString("Vendor", "APPSSID", Ssid, configPath))
                    {
                        DeveloperLogger.Debug("APPSSID is can't be written to CONFIG.");
                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(NetworkKey))
                {
                    if (!IniFileUtility.WritePrivateProfileString("Vendor", "APPNETWORKKEY", NetworkKey, configPath))
                    {
                        DeveloperLogger.Debug("APPNETWORKKEY is can't be written to CONFIG.");
                        return false;
                    }
                }

                // Milliseconds, for example "300000" for five minutes.
                if (!IniFileUtility.WritePrivateProfileString("Vendor", "APPAUTOTIME", AutoTime.ToString(), configPath))
                {
                    DeveloperLogger.Debug("APPAUTOTIME is can't be written to CONFIG.");
                    return false;
                }

                // The card string saved by CheckFirmVersion. Kitting is reached only after that
                // check succeeds, so it is the full string of at least seven characters.
                if (!IniFileUtility.WritePrivateProfileString("Vendor", "VERSION", versionInformation, configPath))
                {
                    DeveloperLogger.Debug("VERSION is can't be written to CONFIG.");
                    return false;
                }
            }
            catch(Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
                return false;
            }

            // The archive is an embedded resource read from memory. Entry paths are relative to
            // the drive root, for example "SD_WLAN/js/SHContentDistributor.js".
            using (MemoryStream stream = new MemoryStream(Properties.Resources.SD_WLAN))
            {
                try
                {
                    using (ZipArchive archive = new ZipArchive(stream))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            String filePath = Path.Combine(driveName, entry.FullName);
                            // Entry names ending in "/" are folders and are created. Every other
                            // entry overwrites any existing file.
                            if (filePath.EndsWith("/"))
                            {
                                FileUtility.MakeDirectory(filePath.TrimEnd(new char[] { '/' }));
                            }
                            else
                            {
                                entry.ExtractToFile(filePath, true);
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    DeveloperLogger.ErrorException("", excep);
                    return false;
                }
            }

            try
            {
                // Overwrite "TMP" (not jpg) to trigger to execute of SHContentDistributor
                File.WriteAllBytes(tmpPath, Properties.Resources.TMP);
            }
            catch (Exception excep)
            {
                DeveloperLogger.ErrorException("", excep);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies every drive into a new list without filtering. The new list gives ItemsSource a
        /// fresh object on each refresh.
        /// </summary>
        private List<DriveData> GetFlashAirDrive(List<DriveData> srcList)
        {
            List<DriveData> targetList = new List<DriveData>();
            foreach (DriveData d in srcList)
            {
                targetList.Add(d);
            }

            return targetList;
        }

        /// <summary>
        /// True when the drive has SD_WLAN/CONFIG. The result is logged.
        /// </summary>
        public static bool ExistsSDWlanConfigFile(string driveName)
        {
            bool ret = File.Exists(Path.Combine(driveName, "SD_WLAN", "CONFIG"));
            DeveloperLogger.Debug($"{driveName} drive CONFIG file exist={ret}");
            return ret;
        }

        /// <summary>
        /// Shows targetGrid and collapses every other Grid that is a direct child of Grid_Main.
        /// Only one panel is visible at a time.
        /// </summary>
        private void ChangeGrid(Grid targetGrid)
        {
            DeveloperLogger.Debug("Change Main Window Grid: " + targetGrid.Name);
            foreach (var item in Grid_Main.Children)
            {
                Grid grid = item as Grid;
                if (grid != null)
                {
                    grid.Visibility = (grid == targetGrid) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name. sender defaults to the window.
        /// </summary>
        internal void NotifyPropertyChanged(object sender = null, [CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                sender = (sender == null) ? this : sender;
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Tries to eject up to ten times, 500 ms apart; a null or empty result from EjectUtility
        /// counts as success. The outcome isn't returned. The kitting loop instead waits for the
        /// drive to vanish from the drive list.
        /// </summary>
        internal void Eject(string deviceName)
        {
            for (int i = 0; i < 10; i++)
            {
                string eject_result = EjectUtility.Eject(deviceName);
                if (string.IsNullOrEmpty(eject_result))
                {
                    break;
                }
                System.Threading.Thread.Sleep(500);
            }
        }
    }
}
