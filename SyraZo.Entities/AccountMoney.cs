/*
 * Maps tAccountMoney, with one row per BarCode and SerialID pair held in AccountMoneyKeys. The key
 * class compares and hashes by value, so two separate key objects with the same pair count as the
 * same key. Money is an int amount, and SMoney is a text column kept beside it.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;

    /// <summary>
    /// 用于做账户充值详细，不需要同步到lan
    /// </summary>
    [Serializable]
    public class AccountMoneyKeys
    {
        [KeyProperty(Length = 64)]
        public String sBarCode { get; set; }
        [KeyProperty(Length = 32)]
        public string sSerialID { get; set; }

        /// <summary>
        /// XOR of both parts' hashes, so neither part may be null. Swapped pairs give equal hashes,
        /// which Equals separates.
        /// </summary>
        public override int GetHashCode()
        {
            return (sBarCode.GetHashCode()^sSerialID.GetHashCode());
        }

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		AccountMoneyKeys other = obj as AccountMoneyKeys;
		if (other == null)
		{
			return false;
		}
		// The comparison is by value and case-sensitive; a null part equals only another null
		// part.
		if (other.sBarCode != sBarCode || other.sSerialID != sSerialID)
		{
			return false;
		}
		return true;
	}
 
	/// <summary>
	/// Produces barcode:serial, for example B01:S9.
	/// </summary>
	public override string ToString()
	{
		return String.Format("{0}:{1}", sBarCode,sSerialID);
	}
    }

    /// <summary>
    /// One row per BarCode and SerialID pair through the composite key; the duplicated columns are
    /// read-only and written through the key.
    /// </summary>
    [ActiveRecord("tAccountMoney")]
    public class AccountMoney
    {
        /// <summary>
        /// Insert and Update are false, so this copy of the key column is only read back and never
        /// written from here.
        /// </summary>
        [Property("sBarCode", Length = 64, NotNull = true, Insert = false, Update = false)]
        public String BarCode { get; set; }
        [CompositeKey()]
        public AccountMoneyKeys ID { get; set; }
        [Property("iMoney")]
        public int Money { get; set; }
        [Property("sSerialID", Length = 32, NotNull = true, Insert = false, Update = false)]
        public string SerialID { get; set; }
        /// <summary>
        /// _sSerialID is required and written normally, unlike the read-only SerialID.
        /// </summary>
        [Property("_sSerialID", Length = 32, NotNull = true)]
        public string _SerialID { get; set; }
        [Property("sMoney ")]
        public string SMoney { get; set; }
        [Property("MoneyGuid ")]
        public string MoneyGuid { get; set; }//唯一ID
    }
}
