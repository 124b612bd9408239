/*
 * Plain view model of one rule scheme, with settable properties and no logic.
 */
namespace SyraZo.Models
{
    public class ViewRuleScheme
    {

        public int ID { get; set; }


        public string Scheme { get; set; }


        public int FirstType { get; set; }


        public int IgnoreTime { get; set; }


        public int HalfIgnore { get; set; }


        public int MinFee { get; set; }


        /// <summary>
        /// Unit is the only double here; every other numeric field is an int.
        /// </summary>
        public double Unit { get; set; }


        public int Rebate { get; set; }

    }
}
