/*
 * Castle ActiveRecord entity for table tDepositDetail, keyed by an int identity. Each row stores
 * integer score, limit date, present and deposit values, a name, a 64-character scheme name in
 * sDepositScheme, a level name, a text sort value and a GUID string.
 */
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tDepositDetail")]
    public class DepositDetail
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iID")]
        public int ID { get; set; }

        [Property(Column = "iScore")]
        public int Score { get; set; }

        [Property(Column = "iLimitDate")]
        public int LimitDate { get; set; }

        [Property(Column = "iPresent")]
        public int Present { get; set; }

        [Property(Column = "iDeposit")]
        public int Deposit { get; set; }

        [Property(Column = "sDepositName", Length = 32)]
        public string Name { get; set; }

        [Property(Column = "sDepositScheme", Length = 64)]
        public string Scheme { get; set; }

        [Property(Column = "sLevelName", Length = 64)]
        public string LevelName { get; set; }

        /// <summary>
        /// Sort is text, so ordering by it compares strings: "10" comes before "2".
        /// </summary>
        [Property(Column = "sort")]
        public string Sort { get; set; }

        [Property(Column = "bModify")]
        public int Modify { get; set; }

        [Property(Column = "iPresentModify")]
        public int PresentModify { get; set; }

        [Property(Column = "DepositDGuid")]
        public string DepositDGuid { get; set; }
    }
}
