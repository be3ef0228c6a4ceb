// File: src/util/DevMode.cs

using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Managed layout of the native display-settings structure; fields are laid out in declaration
    /// order, the struct default, so inserting, removing or retyping one shifts every later offset.
    /// </summary>
    public struct DevMode
    {
        /// <summary>
        /// Marshalled as a fixed 32-character inline buffer; with no CharSet given this is ANSI, 32
        /// bytes, and longer text is cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        public short dmSize;
        public short dmDriverExtra;
        public int dmFields;
        public int dmPositionX;
        public int dmPositionY;
        /// <summary>
        /// Its enum type is backed by int, so the field keeps a four-byte slot.
        /// </summary>
        public ScreenOrientation dmDisplayOrientation;
        public int dmDisplayFixedOutput;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmReserved1;
        public int dmReserved2;
        public int dmPanningWidth;
        public int dmPanningHeight;
    }
}
