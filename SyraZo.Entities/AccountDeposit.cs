/*
 * Maps tAccountDeposit, where each row is keyed by a BarCode and SerialID pair held in
 * AccountDepositKeys. The key class overrides Equals and GetHashCode, so two keys with the same
 * pair compare equal even as different objects. The entity maps the same two columns again as
 * read-only copies.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于做押金详细，不需要同步
    /// </summary>
    [Serializable]
    public class AccountDepositKeys
    {
        [KeyProperty(Length = 64)]
        public String sBarCode { get; set; }
        [KeyProperty(Length = 32)]
        public string sSerialID { get; set; }

        /// <summary>
        /// XOR of both parts' hashes, so both parts must be non-null here. A pair whose barcode
        /// equals its serial hashes to 0, and swapped pairs hash alike; Equals then tells such keys
        /// apart.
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
		AccountDepositKeys other = obj as AccountDepositKeys;
		if (other == null)
		{
			return false;
		}
		// String != compares by value and is case-sensitive, so "B1" and "b1" differ; two null
		// parts count as equal.
		if (other.sBarCode != sBarCode || other.sSerialID != sSerialID)
		{
			return false;
		}
		return true;
	}
 
	public override string ToString()
	{
		// For barcode B01 and serial S9 this gives B01:S9.
		return String.Format("{0}:{1}", sBarCode,sSerialID);
	}
    }

    /// <summary>
    /// The composite key repeats sBarCode and sSerialID, which are also mapped as read-only
    /// properties; the key's values are the ones written.
    /// </summary>
    [ActiveRecord("tAccountDeposit")]
    public class AccountDeposit
    {
        /// <summary>
        /// The key supplies the written sBarCode and sSerialID values, so set both parts before
        /// saving.
        /// </summary>
        [CompositeKey()]
        public AccountDepositKeys ID { get; set; }
        [Property("iDeposit")]
        public int Deposit { get; set; }
        /// <summary>
        /// Insert and Update are false, so setting BarCode or SerialID never changes the stored
        /// row.
        /// </summary>
        [Property("sBarCode", Length = 64, NotNull = true, Insert = false, Update = false)]
        public String BarCode { get; set; }
        [Property("sSerialID", Length = 32, NotNull = true, Insert = false, Update = false)]
        public string SerialID { get; set; }
        /// <summary>
        /// _sSerialID is a separate required column that is written normally.
        /// </summary>
        [Property("_sSerialID", Length = 32, NotNull = true)]
        public string _SerialID { get; set; }
        [Property("sDeposit ")]
        public string SDeposit { get; set; }
        [Property("DepositGuid ")]
        public string DepositGuid { get; set; }//唯一ID
    }
}
