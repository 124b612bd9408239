/*
 * Castle ActiveRecord entity for table tBarKey: an identity key, a required key name of up to 64
 * characters, an integer type and a remark.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tBarKey")]
    public class BarKey
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iKeyID")]
        public int ID { get; set; }

        [Property(Column = "sKeyName", NotNull = true, Length = 64)]
        public string Name { get; set; }

        [Property(Column = "iKeyType")]
        public int Type { get; set; }

        [Property(Column = "sRemark")]
        public string Remark { get; set; }
    }
}
