/*
 * Plain view model of one rule detail row; its properties are settable and carry no validation.
 */
namespace SyraZo.Models
{
    public class ViewRuleDetail
    {

        public int ID { get; set; }


        public string Scheme { get; set; }


        public int UseDays { get; set; }


        public int StartSecond { get; set; }


        public int StopSecond { get; set; }


        public int Price { get; set; }


        public bool BoRate { get; set; }


    }
}
