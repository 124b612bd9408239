/*
 * Holds one barcode's totals for an account: its serial and its money, deposit and present
 * amounts. The class has no ActiveRecord table attribute, and it is the element type of the
 * Accountdetail lists in AccountCenter and AccountOnline.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;

    /// <summary>
    /// 用于保存AccountCenter的每一个BarCode和serialID对应账目
    /// </summary>
    public class AccountDetail
    {
        [Property("sBarCode", Length = 64)]
        public String BarCode { get; set; }//卡组的编号
        [Property("sSerialID", Length = 32, NotNull = true)]
        public String SerialID { get; set; }//加密可以反解，得到解密的真实ID
        [Property("iMoney")]
        public int Money { get; set; }//这个BarCode一共消费扣过的钱
        [Property("iDeposit")]
        public int Deposit { get; set; }//这个BarCode一共消费的押金
        [Property("iPresent")]
        public int Present { get; set; }//这个BarCode一共消费的赠送服务费
        /// <summary>
        /// BarName has no mapping attribute, unlike the other members.
        /// </summary>
        public String BarName { get; set; }//对应这个AccountCenter的其他自身参数，用来共享访问	
    }
}
