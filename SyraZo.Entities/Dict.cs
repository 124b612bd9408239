/*
 * Castle ActiveRecord entity for table tDict: the identity key iid, a separate int id, xuhao, two
 * text parameters, an integer parameter and a GUID string.
 */
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tDict")]
    public class Dict
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iID")]
        public int iid { get; set; }

        /// <summary>
        /// An ordinary column, distinct from iid; the mapping does not generate it.
        /// </summary>
        [Property(Column = "id")]
        public int id { get; set; }

        [Property(Column = "xuhao")]
        public int xuhao { get; set; }

        [Property(Column = "paramtext1")]
        public string paramtext1 { get; set; }

        [Property(Column = "paramtext2")]
        public string paramtext2 { get; set; }

        [Property(Column = "paramint")]
        public int paramint { get; set; }

        [Property(Column = "DictGuid")]
        public string DictGuid { get; set; }
    }
}
