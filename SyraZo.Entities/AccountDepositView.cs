/*
 * Plain view row holding a bar code, a serial ID and a deposit both as int and as string.
 */
namespace SyraZo.Entities
{
    public class AccountDepositView
    {
        public string BarCode { get; set; }
        public int Deposit { get; set; }
        public string SerialID { get; set; }
        public string SDeposit { get; set; }
    }
}
