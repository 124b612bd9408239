/*
 * Gives the byte layout of a decrypted member account so Marshal can map it field by field, with
 * TIdentityInfo nested inline after the serial.
 */
using System.Runtime.InteropServices;

namespace SyraZo.Entities
{
    /// <summary>
    /// The member account the venue clients store encrypted in nAccount; strings hold the matching
    /// tAccountCenter column and the terminating zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TAccount
    {
        /// <summary>
        /// Field order is byte order, so moving or resizing any field shifts every field after it.
        /// The strings and the nested struct are byte-aligned, so after 33 + 633 = 666 bytes two
        /// padding bytes bring the ints to offset 668. The whole struct spans 700 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sSerialID;
        /// <summary>
        /// Takes 633 bytes inline: its nine fixed strings with no padding between them.
        /// </summary>
        public TIdentityInfo nIdentityInfo;
        /// <summary>
        /// Each int is four bytes, and the eight of them fill offsets 668 to 699.
        /// </summary>
        public int iCost;
        public int iMoney;
        public int iDeposit;
        public int iPresent;
        public int iIncrease;
        public int iExtraFee;
        public int iDiscount;
        public int iScore;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TIdentityInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string sTrueName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string sIDType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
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
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string sDepartment;
    }
}
