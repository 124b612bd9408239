/*
 * ComputerLogItem pairs a bar's group, code and name with Fee, DepositFee and PresentFee, the same
 * three amounts as ComputerLog. ComputerLogItemAec carries the same bar fields with a raw Log byte
 * array and one Fee. ViewAccount and ViewComputer pair a 64-bit id with a serial ID, and
 * ViewComputer adds a name.
 */
namespace SyraZo.Entities
{
    public class ComputerLogItem
    {
        public string GroupCode { get; set; }
        public string BarCode { get; set; }
        public string BarName { get; set; }
        public int Fee { get; set; }
        public int DepositFee { get; set; }
        public int PresentFee { get; set; }
    }

    public class ComputerLogItemAec
    {
        public string GroupCode { get; set; }
        public string BarCode { get; set; }
        public string BarName { get; set; }

        public byte[] Log { get; set; }
        public int Fee { get; set; }
        
        
    }


    public class ViewAccount
    {
        public long iAccountID { get; set; }
        public string sSerialID { get; set; }
    }

    public class ViewComputer
    {
        public long iID { get; set; }
        public string sSerialID { get; set; }
        public string sTrueName { get; set; }
    }
}
