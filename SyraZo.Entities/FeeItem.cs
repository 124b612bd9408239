/*
 * Plain row pairing a bar's group, code and name with a true name, a serial ID, and integer fee,
 * time and number.
 */
namespace SyraZo.Entities
{
    public class FeeItem
    {
        public string GroupCode { get; set; }
        public string BarCode { get; set; }
        public string BarName { get; set; }
        public string TrueName { get; set; }
        public string SerialID { get; set; }
        public int Fee { get; set; }
        public int Time { get; set; }
        public int Num { get; set; }
    }
}
