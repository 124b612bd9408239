/*
 * Plain row with a date string and integer scope, times and cash.
 */
namespace SyraZo.Entities
{
    public class ChargeItem
    {
        public string Date { get; set; }
        public int Scope { get; set; }
        public int Times { get; set; }
        public int Cash { get; set; }
    }
}
