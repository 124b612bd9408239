/*
 * Plain view model of one level record, with settable properties and no logic.
 */
namespace SyraZo.Models
{
    public class ViewLevelDetail
    {

        /// <summary>
        /// ID is a byte and so is limited to 0 to 255, while IID is an int.
        /// </summary>
        public byte ID { get; set; }

        public string Name { get; set; } 

        public string Scheme { get; set; }


        public int Score { get; set; }


        /// <summary>
        /// ToScore is a double, while Score is an int.
        /// </summary>
        public double ToScore { get; set; }


        public int FeeDisc { get; set; }


        public int SaleDisc { get; set; } 
        
        public bool AutoUp { get; set; }


        public bool AutoDown { get; set; }


        /// <summary>
        /// 备注说明
        /// </summary>
        public string Remark { get; set; }


        public int IID { get; set; }




    }
}
