/*
 * Plain view row holding a bar code, a serial ID and money both as int and as string.
 */
namespace SyraZo.Entities
{
    public class AccountMoneyView
    {
        public string BarCode { get; set; }
        public int Money { get; set; }
        public string SerialID { get; set; }

        public string SMoney { get; set; }


    }
}
