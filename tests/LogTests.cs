/*
 * Checks LogController's paged searches over machine sessions and shift hand-overs. Venues B1 in
 * group G1 and B2 in group G2 are added before each test. Session stores a machine session as a
 * venue client would, with the serial and a marshalled log struct both AES-encrypted, so the
 * searches must decrypt and decode them.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class LogTests
    {
        private const string Zhang = "350102199001011234";
        private readonly LogController controller = new LogController();
        private static readonly DateTime March1 = new DateTime(2024, 3, 1);

        /// <summary>
        /// xUnit builds a new instance per test, so these tables are emptied and the venues
        /// re-added before every test.
        /// </summary>
        public LogTests()
        {
            Database.Clear("tComputerLog", "tHandOver", "tBarInfo", "tAccountCenter");
            var bars = Global.GetInstance<IBarInfoService>();
            bars.InsertEntity(new BarInfo { Code = "B1", Name = "一号店", GroupCode = "G1" });
            bars.InsertEntity(new BarInfo { Code = "B2", Name = "二号店", GroupCode = "G2" });
        }

        /// <summary>
        /// Numeric log fields are stored as 4-byte arrays in machine byte order.
        /// </summary>
        private static byte[] Int(int value)
        {
            return BitConverter.GetBytes(value);
        }

        private static ComputerLog Session(string serial, string barCode, DateTime start, int fee)
        {
            byte[] zero = Int(0);
            // The encrypted NLog blob is what the search decodes into Fee, UseTime, ComName and
            // TrueName.
            var log = new ComputerLog
            {
                SerialID = Crypto.AesText(serial),
                BarCode = barCode,
                StartTime = start,
                NLog = Crypto.AesBytes(Crypto.StructBytes(new TChainComputerLog
                {
                    sBarCode = barCode, sComName = "PC01", sComIP = "10.0.0.1", sSerialID = serial, sTrueName = "张三丰",
                    iFee = Int(fee), iUseTime = Int(90), iIncrease = Int(4),
                    iClientType = zero, iCountType = zero, iDepositFee = zero, iPresentFee = zero, iMoney = zero, iDeposit = zero,
                    iPresent = zero, iTime = zero, iExtraFee = zero, iVirtualFee = zero, iDiscount = zero,
                })),
            };
            Global.GetInstance<IComputerService>().InsertEntity(log);
            return log;
        }

        [Fact]
        public void SessionsAreFoundByCardTimeAndGroupWithTheLogDecoded()
        {
            Session(Zhang, "B1", March1.AddHours(9), 500);
            Session(Zhang, "B2", March1.AddHours(20), 700);
            Session("350102198001015678", "B1", March1.AddHours(10), 300);

            // Only the first session has a card ending in 1234 and a start between 00:00 and
            // 12:00; the 20:00 one falls outside.
            var range = new SearchCondition { PageIndex = 1, PageSize = 10, Card = "1234", StartTime = March1, EndTime = March1.AddHours(12) };
            var page = (Pagination<ExComputerLog>)controller.FindPaginationForComputer(range).Data;
            ComputerLog log = page.Data.Single().Log;
            Assert.Equal(500, log.Fee);
            Assert.Equal(90, log.UseTime);
            Assert.Equal("PC01", log.ComName);
            Assert.Equal("张*丰", log.TrueName);
            Assert.Equal("3501**********1234", log.SerialIDDes);
            Assert.Equal("一号店", page.Data[0].Bar.Name);

            // A default end time sets no upper bound, so with group G2 the 20:00 session at B2 is
            // found.
            range.EndTime = default(DateTime);
            range.Group = "G2";
            Assert.Equal(700, ((Pagination<ExComputerLog>)controller.FindPaginationForComputer(range).Data).Data.Single().Log.Fee);
            range.Group = "未分组";
            // This group finds nothing, and the data comes back as Pagination<ComputerLog> rather
            // than the extended type.
            var none = (Pagination<ComputerLog>)controller.FindPaginationForComputer(range).Data;
            Assert.Equal(0, none.RecordCount);
            range.Group = null;
            range.Card = "0000";
            Assert.Empty(((Pagination<ExComputerLog>)controller.FindPaginationForComputer(range).Data).Data);
        }

        [Fact]
        public void SessionsAreFoundByTheExactStoredSerial()
        {
            ComputerLog log = Session(Zhang, "B1", March1.AddHours(9), 500);
            Session("350102198001015678", "B1", March1.AddHours(10), 300);
            // The first session's stored serial becomes a value with a plus sign.
            Database.Execute("update tComputerLog set sSerialID = 'ab+c' where iID = @p0", log.ID);

            // The card arrives with a space where the stored serial has '+', as URL decoding of
            // Base64 would leave it; the search matches it to that exact stored text.
            var page = (Pagination<ExComputerLog>)controller.FindPaginationForUnserLog(new SearchCondition { PageIndex = 1, PageSize = 10, Card = "ab c" }).Data;
            Assert.Equal(500, page.Data.Single().Log.Fee);
        }

        [Fact]
        public void HandOversAreGroupedByGroupAndVenueOnThePage()
        {
            var service = Global.GetInstance<ICommonService<HandOver>>();
            service.InsertEntity(new HandOver { BarCode = "B1", StartTime = March1.AddHours(8), StopTime = March1.AddHours(16), Total = 100 });
            service.InsertEntity(new HandOver { BarCode = "B1", StartTime = March1.AddHours(16), StopTime = March1.AddHours(23), Total = 200 });
            service.InsertEntity(new HandOver { BarCode = "B2", StartTime = March1.AddHours(8), StopTime = March1.AddHours(16), Total = 50 });
            service.InsertEntity(new HandOver { BarCode = "B2", StartTime = March1.AddHours(20), StopTime = March1.AddDays(1).AddHours(4), Total = 70 });

            // B1's two shifts and B2's first lie in the range; B2's second stops at 04:00 the next
            // day, after the 23:00 end, which leaves 3 records.
            JObject page = JObject.FromObject(controller.FindPaginationForHandOver(new SearchCondition { PageIndex = 1, PageSize = 10, StartTime = March1, EndTime = March1.AddHours(23) }).Data);
            Assert.Equal(3, (int)page["RecordCount"]);
            // One entry per group, each with its venues' names and the number of shifts.
            Assert.Equal(new[] { "G1/一号店/2", "G2/二号店/1" }, page["Data"].Select(g => g["GroupCode"] + "/" + g["List"][0]["BarName"] + "/" + g["Count"]));
            // An unknown venue code yields a null Data rather than an empty list.
            Assert.Equal(JTokenType.Null, JObject.FromObject(controller.FindPaginationForHandOver(new SearchCondition { PageIndex = 1, PageSize = 10, Code = "B9" }).Data)["Data"].Type);
        }
    }
}
