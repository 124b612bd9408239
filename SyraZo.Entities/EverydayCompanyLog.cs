/*
 * Castle ActiveRecord entity for table tEverydayCompanyLog. Each property maps to a column of its
 * own name.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tEverydayCompanyLog")]
    public class EverydayCompanyLog
    {
        [PrimaryKey(PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Length = 32)]
        public string sBarCode { get; set; }
        
        [Property(Length = 32)]
        public string sZoneCode { get; set; }

        [Property(Length = 64)]
        public string sGroupCode { get; set; }

        [Property]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// A float keeps about seven significant digits, so a Sum of 123456789 is stored as
        /// 123456792.
        /// </summary>
        [Property]
        public float Sum { get; set; }
    }
}
