using System.Runtime.InteropServices;

namespace SyraZo.Entities
{
    /// <summary>
    /// The member account the venue clients store encrypted in nAccount; strings are sized like the matching
    /// tAccountCenter columns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TAccount
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sSerialID;
        public TIdentityInfo nIdentityInfo;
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
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sTrueName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sIDType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sIDNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string sSex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string sBirthday;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sNation;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sCountry;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sDepartment;
    }
}
