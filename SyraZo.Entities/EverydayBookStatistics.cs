/*
 * Castle ActiveRecord entity for table tEverydayBookStastic. No Column names are given, so each
 * property maps to a column of its own name.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tEverydayBookStastic")]
    public class EverydayBookStatistics
    {
        [PrimaryKey(PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Length = 32)]
        public string sBarCode { get; set; }

        [Property(Length = 16)]
        public string sZoneCode { get; set; }

        [Property(Length = 64)]
        public string sGroupCode { get; set; }

        [Property]
        public DateTime CreateTime { get; set; }

        [Property]
        public int BookType { get; set; }

        /// <summary>
        /// Sum is an int here but a float in EverydayCompanyLog.
        /// </summary>
        [Property]
        public int Sum { get; set; }
    }
}
