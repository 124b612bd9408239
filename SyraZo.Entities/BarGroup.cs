/*
 * Maps tBarGroup: a card group with an int identity key, a required group code, a state, a remark,
 * start and stop IDs of up to 32 characters, and a guid text of up to 40.
 */
namespace SyraZo.Entities
{
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于tBarGroup上机卡组的同步，里面的ID是int自增长
    /// </summary>
    [ActiveRecord("tBarGroup")]
    public class BarGroup
    {
        [PrimaryKey(PrimaryKeyType.Identity, "iGroupID")]
        public int ID { get; set; }
        /// <summary>
        /// Code is the only required column besides the key.
        /// </summary>
        [Property("sGroupCode", NotNull = true, Length = 64)]
        public string Code { get; set; }
        [Property("iGroupState", NotNull = false)]
        public int State { get; set; }
        /// <summary>
        /// sRemark has no length set, unlike the other text columns here.
        /// </summary>
        [Property("sRemark", NotNull = false)]
        public string Remark { get; set; }
        [Property("sStartID", NotNull = false, Length = 32)]
        public string StartID { get; set; }
        [Property("sStopID", NotNull = false, Length = 32)]
        public string StopID { get; set; }
        [Property("BarGRGuid", Length = 40)]
        public string BarGRGuid { get; set; }
    }
}
