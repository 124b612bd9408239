/*
 * Checks the shared helpers against values built by the test Crypto class: AES and DES decryption
 * with the configured keys, reading raw bytes into an account struct, masking of names and ID
 * numbers, and service lookup through Global.
 */
using System;
using System.Linq;
using System.Text;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Services;
using Xunit;

namespace SyraZo.Tests
{
    public class CommonTests
    {
        [Fact]
        public void AesDecryptsTextAndBytesWithTheConfiguredKey()
        {
            // Zero padding turns the 18 characters into 32 bytes, so the decrypted text can end in
            // NULs, which are stripped before comparing.
            string serial = Crypto.AesText("350102199001011234");
            Assert.Equal("350102199001011234", Aes.Decrypt(serial).Replace("\0", ""));

            byte[] data = Encoding.UTF8.GetBytes("0123456789abcdef-bytes");
            // The 22 input bytes pad to 32 and all 32 come back, so only the first 22 are
            // compared.
            byte[] clear = Aes.Decrypt(Crypto.AesBytes(data), "");
            Assert.Equal(32, clear.Length);
            Assert.Equal(data, clear.Take(data.Length).ToArray());
        }

        [Fact]
        public void DesDecryptsAnAmount()
        {
            // The 4-byte amount fills one 8-byte DES block, and its padding NULs go before
            // parsing.
            Assert.Equal(1250, int.Parse(DesHelper.DesDecrypt(Crypto.Des("1250")).Replace("\0", "")));
        }

        [Fact]
        public void BytesToStructReadsAnAccountAndZeroFillsShortInput()
        {
            byte[] bytes = Crypto.StructBytes(new TAccount
            {
                sSerialID = "350102199001011234",
                nIdentityInfo = new TIdentityInfo { sTrueName = "Zhang San", sAddress = "Fuzhou" },
                iCost = 300,
                iScore = 12,
            });
            var account = (TAccount)Aes.BytesToStruct(bytes, typeof(TAccount));
            Assert.Equal("350102199001011234", account.sSerialID);
            Assert.Equal("Zhang San", account.nIdentityInfo.sTrueName);
            Assert.Equal("Fuzhou", account.nIdentityInfo.sAddress);
            Assert.Equal(300, account.iCost);
            Assert.Equal(12, account.iScore);

            // Bytes past the five given read as zero: the serial is just "12345" and the cost 0.
            var shortAccount = (TAccount)Aes.BytesToStruct(Encoding.ASCII.GetBytes("12345"), typeof(TAccount));
            Assert.Equal("12345", shortAccount.sSerialID);
            Assert.Equal(0, shortAccount.iCost);
        }

        [Fact]
        public void StringSecMasksNamesAndNumbers()
        {
            // Mode 0 keeps the first and last character with one star between; mode 1 keeps four
            // digits at each end of 18 and stars the ten between.
            Assert.Equal("张*丰", StringData.StringSec("张三丰", 0));
            Assert.Equal("张*", StringData.StringSec("张三", 0));
            Assert.Equal("张", StringData.StringSec("张", 0));
            Assert.Equal("3501**********1234", StringData.StringSec("350102199001011234", 1));
            Assert.Equal("**", StringData.StringSec("12", 1));
            Assert.Null(StringData.StringSec(null, 1));
            Assert.Equal("", StringData.StringSec("", 0));
        }

        [Fact]
        public void GlobalResolvesServicesAndOpenGenericOnes()
        {
            Assert.IsType<UserService>(Global.GetInstance<IUserService>());
            Assert.IsType<CommonService<BarGroup>>(Global.GetInstance<ICommonService<BarGroup>>());
        }
    }
}
