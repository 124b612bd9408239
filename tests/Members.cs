/*
 * Builds member rows in their stored form. Add inserts an AccountCenter whose serial is
 * AES-encrypted and whose Account blob comes from AccountBlob. AddAmounts then adds per-venue
 * present, money and deposit rows, keyed by a venue code and that same encrypted serial.
 * AddAmounts reads SerialID and _SerialID from the AccountCenter that Add returns, so Add comes
 * first.
 */
using System;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;

namespace SyraZo.Tests
{
    /// <summary>
    /// Member rows as the venue clients write them: serials and account blobs encrypted with the site's keys.
    /// </summary>
    public static class Members
    {
        /// <summary>
        /// Serialises a TAccount with Crypto.StructBytes and encrypts the bytes with
        /// Crypto.AesBytes. The serial doubles as the ID number, and money and score stay at 11 and
        /// 7 whatever the cost.
        /// </summary>
        public static byte[] AccountBlob(string serial, string name, int cost)
        {
            return Crypto.AesBytes(Crypto.StructBytes(new TAccount
            {
                sSerialID = serial,
                nIdentityInfo = new TIdentityInfo { sTrueName = name, sIDType = "身份证", sIDNumber = serial },
                iCost = cost,
                iMoney = 11,
                iScore = 7,
            }));
        }

        /// <summary>Adds a member with the given serial; its _sSerialID is "U" and the serial's last four digits.</summary>
        public static AccountCenter Add(string serial, string name, string barCode, string groupCode, DateTime created)
        {
            // The short id takes the serial's last four characters, so a serial ending in 1234
            // gives U1234. A serial under four characters makes Substring throw before anything is
            // inserted.
            var account = new AccountCenter
            {
                SerialID = Crypto.AesText(serial),
                _SerialID = "U" + serial.Substring(serial.Length - 4),
                BarCode = barCode,
                GroupCode = groupCode,
                CreateDate = created,
                CenterGuid = "guid-" + serial,
                Account = AccountBlob(serial, name, 300),
            };
            Global.GetInstance<ICommonService<AccountCenter>>().InsertEntity(account);
            return account;
        }

        /// <summary>Adds one venue's present, money and deposit rows of a member, the amounts DES-encrypted.</summary>
        public static void AddAmounts(AccountCenter account, string barCode, int present, int money, int deposit)
        {
            // Each row is written only for an amount above zero, so a zero or negative amount
            // leaves that table untouched. Amounts go in as decimal text encrypted by Crypto.Des.
            if (present > 0)
            {
                Global.GetInstance<ICommonService<AccountPresent>>().InsertEntity(new AccountPresent
                {
                    ID = new AccountPresentKeys { sBarCode = barCode, sSerialID = account.SerialID },
                    _SerialID = account._SerialID, SPresent = Crypto.Des(present.ToString()),
                });
            }
            if (money > 0)
            {
                Global.GetInstance<ICommonService<AccountMoney>>().InsertEntity(new AccountMoney
                {
                    ID = new AccountMoneyKeys { sBarCode = barCode, sSerialID = account.SerialID },
                    _SerialID = account._SerialID, SMoney = Crypto.Des(money.ToString()),
                });
            }
            if (deposit > 0)
            {
                Global.GetInstance<ICommonService<AccountDeposit>>().InsertEntity(new AccountDeposit
                {
                    ID = new AccountDepositKeys { sBarCode = barCode, sSerialID = account.SerialID },
                    _SerialID = account._SerialID, SDeposit = Crypto.Des(deposit.ToString()),
                });
            }
        }
    }
}
