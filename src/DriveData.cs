using System.Windows.Media.Imaging;

namespace FlashAirSetupTool
{
    /// <summary>
    /// Pairs a drive label with its icon for display in the tool.
    /// </summary>
    public class DriveData
    {
        /// <summary>
        /// Drive label name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Drive Icon
        /// </summary>
        public BitmapSource Icon { get; set; }

        public DriveData(string name, BitmapSource icon)
        {
            this.Name = name;
            this.Icon = icon;
        }
    }
}
