/*
 * Maps tAccountGroup: a named group with an identity key, an int score and discount, two booleans
 * AutoUp and AutoDown, and a remark of up to 256 characters.
 */
namespace SyraZo.Entities
{
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于AccountCenter的计费组信息，先不同步
    /// </summary>
    [ActiveRecord("tAccountGroup")]
    public class AccountGroup
    {
        [PrimaryKey(PrimaryKeyType.Identity, "iGroupID")]
        public int ID { get; set; }
        [Property("sGroupName", Length = 64)]
        public string Name { get; set; }
        /// <summary>
        /// Score is an int here, while AccountCenter keeps it as decimal.
        /// </summary>
        [Property("iScore")]
        public int Score { get; set; }
        [Property("iDiscount")]
        public int Discount { get; set; }
        [Property("bAutoUp")]
        public bool AutoUp { get; set; }
        [Property("bAutoDown")]
        public bool AutoDown { get; set; }
        [Property("sRemark", Length = 256)]
        public string Remark { get; set; }
    }
}
