/*
 * Gives the byte layout of a decrypted session record for Marshal. Unlike TAccount, numbers are
 * kept as raw four-byte arrays, so no alignment padding arises. Every field sits right after the
 * one before it, 677 bytes in all.
 */
using System.Runtime.InteropServices;

namespace SyraZo.Entities
{
    /// <summary>
    /// One session as the venue clients store it encrypted in nLog; strings hold the matching
    /// tComputerLog column and the terminating zero, numbers are four little-endian bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TChainComputerLog
    {
        /// <summary>
        /// Order and SizeConst fix every offset, so changing one moves all the fields after it. The
        /// four leading strings take 148 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string sBarCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string sComName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sComIP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sSerialID;
        /// <summary>
        /// To get an int, call BitConverter.ToInt32(iUseTime, 0) on a little-endian host, so bytes
        /// 10 00 00 00 give 10. When Aes.BytesToStruct fills the struct from too short an input,
        /// the missing bytes are zero and read as 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iUseTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iClientType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iCountType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iFee;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iDepositFee;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iPresentFee;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iMoney;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iDeposit;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iPresent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iIncrease;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iExtraFee;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iVirtualFee;
        /// <summary>
        /// This is the last of the fourteen arrays, which together span bytes 148 to 203.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] iDiscount;
        /// <summary>
        /// The identity block starts at byte 204 and is narrower than TIdentityInfo: 65 bytes for
        /// the name and 33 for the ID number, against 129 there. The layouts differ, so
        /// TIdentityInfo cannot be nested here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string sTrueName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sIDType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sIDNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string sSex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string sBirthday;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sNation;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sCountry;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string sAddress;
        /// <summary>
        /// This is the last field; it ends at byte 677.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string sDepartment;
    }
}
