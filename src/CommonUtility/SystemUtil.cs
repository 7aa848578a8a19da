using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace CommonUtility
{
    /// <summary>
    /// Static shell helpers by P/Invoke; the private constructor prevents instances.
    /// </summary>
    public class SystemUtil
    {
        private SystemUtil()
        {
        }

        public enum ICON_SIZE
        {
            SMALL
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_SMALLICON = 0x000000001;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Returns the shell's icon for path (a file, folder or drive root), or null when the
        /// shell gives none. The icon handle is released once it has been copied.
        /// </summary>
        public static BitmapSource GetThumbnail(string path, ICON_SIZE size)
        {
            var info = new SHFILEINFO();
            uint flags = SHGFI_ICON | (size == ICON_SIZE.SMALL ? SHGFI_SMALLICON : 0);
            SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
