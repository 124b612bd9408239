/*
 * Holds five times as strings: money, account, login, hand and member.
 */
namespace SyraZo.Entities
{
    public  class CleanTime
    {
        public string DtMoneyTime { get; set; }

        public string DtAccounttime { get; set; }

        public string DtLoginTime { get; set; }

        public string DtHandTime { get; set; }

        public string DtMemberTime { get; set; }
    }
}
