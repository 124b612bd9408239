/*
 * Castle ActiveRecord entity for table tChainScheme: a scheme name, a bar codes string, money,
 * deposit and present flags, an integer cost and a GUID string.
 */
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tChainScheme")]
    public class ChainScheme
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iSchemeID")]
        public long ID { get; set; }

        [Property(Column = "sChainScheme", Length = 32)]
        public string Name { get; set; }

        /// <summary>
        /// No Length is set here, unlike the 32-character Name.
        /// </summary>
        [Property(Column = "sBarCodes")]
        public string BarCodes { get; set; }

        [Property(Column = "bMoney")]
        public bool Money { get; set; }

        [Property(Column = "bDeposit")]
        public bool Deposit { get; set; }

        [Property(Column = "bPresent")]
        public bool Present { get; set; }

        [Property(Column = "iCost")]
        public int Cost { get; set; }

        [Property(Column = "ChainSGuid")]
        public string ChainSGuid { get; set; }

        /// <summary>
        /// isChain and OpBarCode have no attribute, so the mapping never saves or loads them.
        /// </summary>
        public int isChain { set; get; }
        public string OpBarCode { set; get; } 
    }
}
