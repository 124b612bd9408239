/*
 * Plain view row holding a bar code, a serial ID and a present both as int and as string.
 */
namespace SyraZo.Entities
{
    public class AccountPresentView
    {
        public string BarCode { get; set; }
        public int Present { get; set; }
        public string SerialID { get; set; }
        public string SPresent { get; set; }
    }
}
