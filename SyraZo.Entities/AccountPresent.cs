/*
 * Maps tAccountPresent, with one row per BarCode and SerialID pair held in AccountPresentKeys. The
 * key class overrides equality and hashing so that keys compare by their two strings. The entity
 * repeats both key columns as read-only properties and adds a SMoney property that is never
 * stored.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于做贴现详情，不需要同步
    /// </summary>
    [Serializable]
    public class AccountPresentKeys
    {
        [KeyProperty(Length = 64)]
        public String sBarCode { get; set; }
        [KeyProperty(Length = 32)]
        public string sSerialID { get; set; }

        public override int GetHashCode()
        {
            // XOR of both parts' hashes, so each part must be non-null. A pair whose barcode
            // equals its serial hashes to 0.
            return (sBarCode.GetHashCode() ^ sSerialID.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            AccountPresentKeys other = obj as AccountPresentKeys;
            if (other == null)
            {
                return false;
            }
            // Case-sensitive value comparison of both parts; "B1" and "b1" are different keys.
            if (other.sBarCode != sBarCode || other.sSerialID != sSerialID)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // Yields barcode:serial, for example B01:S9.
            return String.Format("{0}:{1}", sBarCode, sSerialID);
        }
    }

    /// <summary>
    /// The composite key holds the BarCode and SerialID pair, and the same columns are mapped again
    /// below as read-only properties, so the key's values are the ones written.
    /// </summary>
    [ActiveRecord("tAccountPresent")]
    public class AccountPresent
    {
        /// <summary>
        /// Insert and Update are false, so the barcode written is the one in ID, not this property.
        /// </summary>
        [Property("sBarCode", Length = 64, NotNull = true, Insert = false, Update = false)]
        public String BarCode { get; set; }
        [CompositeKey()]
        public AccountPresentKeys ID { get; set; }
        [Property("iPresent")]
        public int Present { get; set; }
        [Property("sSerialID", Length = 32, NotNull = true, Insert = false, Update = false)]
        public string SerialID { get; set; }
        [Property("_sSerialID", Length = 32, NotNull = true)]
        public string _SerialID { get; set; }
        /// <summary>
        /// SPresent is a text column kept beside the int Present amount.
        /// </summary>
        [Property("sPresent ")]
        public string SPresent { get; set; }
        /// <summary>
        /// SMoney has no mapping attribute, so unlike SPresent it is never stored.
        /// </summary>
        public String SMoney { get; set; }
        [Property("PresentGuid ")]
        public string PresentGuid { get; set; }//唯一ID
    }
}
