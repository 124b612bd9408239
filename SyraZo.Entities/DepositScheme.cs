/*
 * Castle ActiveRecord entity for table tDepositScheme: a scheme name, two integer update settings
 * and a GUID string.
 */
using System.Collections.Generic;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tDepositScheme")]
    public class DepositScheme
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iSchemeID")]
        public long ID { get; set; }

        [Property(Column = "sDepositScheme", Length = 32)]
        public string Scheme { get; set; }

        [Property(Column = "iDepositUpdate")]
        public int DepositUpdate { get; set; }

        [Property(Column = "iPresentUpdate")]
        public int PresentUpdate { get; set; }

        [Property(Column = "DepositSGuid")]
        public string DepositSGuid { get; set; }

        /// <summary>
        /// Details has no attribute, so the mapping neither loads nor saves it, and it stays null
        /// until something assigns it.
        /// </summary>
        public List<DepositDetail> Details { get; set; }
    }
}
