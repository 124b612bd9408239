/*
 * Castle ActiveRecord entity for table tBarValue. Each row stores a text value of up to 128
 * characters under a required bar code and a required key name. KeyName and KeyType use the same
 * column names as tBarKey's sKeyName and iKeyType.
 */
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tBarValue")]
    public class BarValue
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iID")]
        public int ID { get; set; }

        [Property(Column = "sBarCode", NotNull = true, Length = 32)]
        public string BarCode { get; set; }

        [Property(Column = "sKeyName", NotNull = true, Length = 64)]
        public string KeyName { get; set; }

        [Property(Column = "iKeyType")]
        public int KeyType { get; set; }

        [Property(Column = "sValue", Length = 128)]
        public string Value { get; set; }

        [Property(Column = "sRemark")]
        public string Remark { get; set; }
    }
}
