/*
 * Plain record with an ID, a serial ID, From/To and Old/New string pairs, two bar fields and a log
 * date kept as text.
 */
namespace SyraZo.Entities
{
    public class ChainLog
    {
        public int ID { get; set; }
        public string SerialID { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Old { get; set; }
        public string New { get; set; }
        public string FromBar { get; set; }
        public string ToBar { get; set; }
        public string LogDate { get; set; }
    }
}
