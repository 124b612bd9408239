/*
 * Castle ActiveRecord entity for table tComputerLog, keyed by a 64-bit identity in iID. A row
 * holds a bar code, a computer name and IP, a serial ID, start and stop times, integer fee and
 * amount fields, name and ID fields, and the binary columns nClientInfo and nLog. SerialIDDes is
 * the only property without an attribute, so it is never saved or loaded.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tComputerLog")]
    public class ComputerLog
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iID")]
        public long ID { get; set; }

        [Property(Column = "sBarCode", Length = 64)]
        public string BarCode { get; set; }

        [Property(Column = "sComName", Length = 16)]
        public string ComName { get; set; }

        [Property(Column = "sComIP", Length = 32)]
        public string ComIP { get; set; }

        [Property(Column = "sSerialID", Length = 32)]
        public string SerialID { get; set; }

        public string SerialIDDes { get; set; }

        /// <summary>
        /// Both times are non-nullable DateTime, so an unset time reads as DateTime.MinValue.
        /// </summary>
        [Property(Column = "dtStartTime")]
        public DateTime StartTime { get; set; }

        [Property(Column = "dtStopTime")]
        public DateTime StopTime { get; set; }

        /// <summary>
        /// UseTime is stored on its own; nothing in this class derives it from StartTime and
        /// StopTime.
        /// </summary>
        [Property(Column = "iUseTime")]
        public int UseTime { get; set; }

        [Property(Column = "iClientType")]
        public int ClientType { get; set; }

        [Property(Column = "iCountType")]
        public int CountType { get; set; }

        /// <summary>
        /// Fee, DepositFee and PresentFee are the same three amounts that ComputerLogItem carries
        /// per bar.
        /// </summary>
        [Property(Column = "iFee")]
        public int Fee { get; set; }

        [Property(Column = "iDepositFee")]
        public int DepositFee { get; set; }

        [Property(Column = "iPresentFee")]
        public int PresentFee { get; set; }

        /// <summary>
        /// Money, Deposit and Present share their names with the int properties of
        /// AccountMoneyView, AccountDepositView and AccountPresentView.
        /// </summary>
        [Property(Column = "iMoney")]
        public int Money { get; set; }

        [Property(Column = "iDeposit")]
        public int Deposit { get; set; }

        [Property(Column = "iPresent")]
        public int Present { get; set; }

        [Property(Column = "iTime")]
        public int Time { get; set; }

        [Property(Column = "iIncrease")]
        public int Increase { get; set; }

        [Property(Column = "iExtraFee")]
        public int ExtraFee { get; set; }

        [Property(Column = "iVirtualFee")]
        public int VirtualFee { get; set; }

        [Property(Column = "iDiscount")]
        public int Discount { get; set; }

        [Property(Column = "iScore")]
        public int Score { get; set; }

        [Property(Column = "sTrueName", Length = 64)]
        public string TrueName { get; set; }

        [Property(Column = "sIDType", Length = 32)]
        public string IDType { get; set; }

        [Property(Column = "sIDNumber", Length = 32)]
        public string IDNumber { get; set; }

        [Property(Column = "sSex", Length = 8)]
        public string Sex { get; set; }

        /// <summary>
        /// Birthday is text of at most 8 characters, not a DateTime, so no date checks apply to it
        /// here.
        /// </summary>
        [Property(Column = "sBirthday", Length = 8)]
        public string Birthday { get; set; }

        [Property(Column = "sNation", Length = 32)]
        public string Nation { get; set; }

        [Property(Column = "sCountry", Length = 32)]
        public string Country { get; set; }

        [Property(Column = "sAddress", Length = 128)]
        public string Address { get; set; }

        [Property(Column = "sDepartment", Length = 128)]
        public string Department { get; set; }

        /// <summary>
        /// Raw bytes; this class neither reads nor builds their content.
        /// </summary>
        [Property(Column = "nClientInfo")]
        public byte[] ClientInfo { get; set; }

        [Property(Column = "iCloud")]
        public int Cloud { get; set; }

        [Property(Column = "sLinkGUID", Length = 64)]
        public string sLinkGUID { get; set; }

        [Property(Column = "nLog ")]
        public byte[] NLog { get; set; }

        /// <summary>
        /// Mapped separately from SerialID, so the two columns can hold different values.
        /// </summary>
        [Property(Column = "_sSerialID ")]
        public string SSerialID { get; set; }//_serialid

        /// <summary>
        /// Likewise mapped separately from IDNumber, and no Length is set.
        /// </summary>
        [Property(Column = "_sIDNumber ")]
        public string SIDNumber { get; set; }//_身份证号

    }
}
