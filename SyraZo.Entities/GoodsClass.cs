/*
 * Castle ActiveRecord entity for table tGoodsClass, keyed by the string column sClassID, with a
 * required class name; both allow up to 32 characters.
 */
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tGoodsClass")]
    public class GoodsClass
    {
        [PrimaryKey(Column = "sClassID", Length = 32)]
        public string ID { get; set; }

        [Property(Column = "sClassName", Length = 32, NotNull = true)]
        public string Name { get; set; }
    }
}
