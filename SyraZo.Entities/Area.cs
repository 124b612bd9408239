/*
 * Maps tDic_Areas, a dictionary of areas keyed by a text ID of up to 6 characters. Each row has a
 * name and an EName, the 6-character IDs of its province, city, district and country, and creator,
 * editor and deletion columns.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于做lan服务器的默认地址
    /// </summary>
    [ActiveRecord("tDic_Areas")]
    public class Area
    {
        /// <summary>
        /// The key is a string of at most 6 characters, the same width as the province, city,
        /// district and country IDs.
        /// </summary>
        [PrimaryKey(Column = "AreaID", Length = 6)]
        public string ID { get; set; }
        [Property("AreaName", Length = 30)]
        public string Name { get; set; }
        [Property("AreaEName", Length = 50)]
        public string EName { get; set; }
        [Property("ProvinceID", Length = 6)]
        public string Province { get; set; }
        [Property("CityID", Length = 6)]
        public string City { get; set; }
        [Property("DistrictID", Length = 6)]
        public string District { get; set; }
        [Property("CountryID", Length = 6)]
        public string Country { get; set; }
        /// <summary>
        /// A bare Property attribute uses the property name as the column name, so renaming these
        /// members changes the column they map to.
        /// </summary>
        [Property]
        public int Creator { get; set; }
        [Property]
        public DateTime CreateDate { get; set; }
        [Property]
        public int Editor { get; set; }
        [Property]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// IsDeleted is a plain flag column; the mapping does not filter rows by it.
        /// </summary>
        [Property]
        public bool IsDeleted { get; set; }
    }
}
