/*
 * Builds reply strings with TraderServer.Server.Compose, feeds them to the model parsers and
 * checks the typed fields they fill. It then drives the shared singletons PriceList, PriceHelper,
 * AlertManage, HoldDetail, HoldPosition and OrderBooks with hand-made quotes and fills. Those
 * singletons keep state between tests, so each test here works on a symbol that no other test in
 * this file uses. The alert test also clears its configurations when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Xunit;

namespace Trader.Tests
{
    /// <summary>002's parsers, prices, limit checks, alerts and holdings, from message strings.</summary>
    public class ModelTests
    {
        /// <summary>
        /// Builds an "image" message whose only argument is the handle. The pairs that follow are
        /// read as alternating keys and values, in the order given.
        /// </summary>
        private static string Image(string handle, params object[] pairs)
        {
            return TraderServer.Server.Compose("image", new[] { handle }, pairs);
        }

        [Fact]
        public void ParsesTheAccountReplies()
        {
            // Each EKeys member is followed by its value. Floats and ints go in as plain objects,
            // and the parser must give them back as typed fields.
            AccountCaptialResultObject capital = AccountCaptialResultObject.Parse(Image("ACCT_demo",
                EKeys.AccountId, "demo", EKeys.Balance, 1000.5f, EKeys.TradeLimit, 800, EKeys.RiskRatio, 0.25f, EKeys.AccountType, 2));
            Assert.Equal("demo", capital.AccountId);
            Assert.Equal(1000.5f, capital.Balance);
            Assert.Equal(800f, capital.TradeLimit);
            Assert.Equal(0.25f, capital.RiskRatio);
            Assert.Equal(2, capital.AccountType);
            // NetEquity is not among the pairs sent, so it keeps its default of 0.
            Assert.Equal(0f, capital.NetEquity);

            AccountPositionResultObject position = AccountPositionResultObject.Parse(Image("ACCTPOS_demo",
                EKeys.StockSymbol, "AG", EKeys.Symbol, "AG", EKeys.AccountId, "demo", EKeys.LongPosition, 3, EKeys.LongAvgPrice, 5012.5f, EKeys.ShortPosition, 1));
            Assert.Equal("AG", position.Symbol);
            Assert.Equal(3, position.LongPosition);
            Assert.Equal(5012.5f, position.LongAvgPrice);
            Assert.Equal(1, position.ShortPosition);

            // Account basic data comes from a customquery reply rather than an image. The 457 and
            // "GetMoreAcctInfo" pair comes first, ahead of the account keys.
            AccountBasicResultObject basic = AccountBasicResultObject.Parse(TraderServer.Server.Compose("customquery", new[] { "x" },
                457, "GetMoreAcctInfo", EKeys.AccountId, "demo", EKeys.UserId, "1", EKeys.PMERole, "AE", EKeys.CompanyCode, "C01", EKeys.BrokerId, "B01"));
            Assert.Equal("demo", basic.AccountId);
            Assert.Equal("AE", basic.PMERole);
            Assert.Equal("C01", basic.CompanyCode);
            Assert.Equal("B01", basic.BrokerId);

            // The order book is keyed by raw numbers rather than EKeys. The asserts tie some of
            // them to fields: 5 with 3 gives Completed, 11 with 1 gives Sell, 12 with 2 gives
            // Close, 42 gives Price and 490 gives CombinedTypeBit.
            OrderBookObject order = OrderBookObject.Parse(Image("ORDA_demo", 0, "AG", 4, 2, 5, 3, 6, "17", 10, "demo", 11, 1, 12, 2,
                74, "Close:5;", 40, 1, 42, 5012, 440, "OCO:OCOGroup=Cdemo1", 490, 1048576));
            Assert.Equal(EOrderStatus.Completed, order.Status);
            Assert.Equal(EBuySell.Sell, order.BuySell);
            Assert.Equal(EOpenClose.Close, order.OpenClose);
            Assert.Equal(5012f, order.Price);
            Assert.Equal("Close:5;", order.Memo);
            Assert.Equal(1048576, order.CombinedTypeBit);
        }

        [Fact]
        public void NumbersKeepADotDecimalUnderACommaCulture()
        {
            // The inputs are literal dot-decimal strings built before the culture switch, so only
            // parsing and ToString run under de-DE.
            string position = Image("ACCTPOS_demo", EKeys.StockSymbol, "AG", EKeys.Symbol, "AG", EKeys.LongAvgPrice, "5012.5");
            string quote = Image("7_AG", 0, "AG", 1, "48.25", 2, "48.5");
            string fee = Image("fee", 402, "12.5", 405, "13.75");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 12.5 as "12,5". The asserts pass only if the parsers and the ToString
            // methods use a dot whatever the thread's culture is.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(5012.5f, AccountPositionResultObject.Parse(position).LongAvgPrice);
                Assert.Equal(48.25f, SubPriceResultObject.Parse(quote).Sell);
                Assert.Equal(13.75f, CalcFeeResultObject.Parse(fee).TotalFee);
                Assert.Contains("|3|12.5|", new OrderObject { StockSymbol = "AG", CounterParty = "PME", LimitedPrice = 12.5f }.ToString());
                Assert.Contains("|3|123456.78|", new MoneyVoucherObject { CashAmount = 123456.78 }.ToString());
            }
            finally
            {
                // Restored in finally, so a failed assert does not leave de-DE on the thread for
                // the tests that follow.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Every quote has ClosePrice 100, which the change figures and colours below are measured
        /// against.
        /// </summary>
        private static SubPriceResultObject Quote(string symbol, float buy, float sell, string time)
        {
            return new SubPriceResultObject { StockSymbol = symbol, Buy = buy, Sell = sell, ClosePrice = 100, UpdateTime = time, MinPriceSpread = 0.5f };
        }

        [Fact]
        public void PriceListWorksOutChangeAndColours()
        {
            SubPriceResultObject first = PriceList.Instance().AddPrice(Quote("PLX", 102, 104, "1"));
            // The midpoint is (102 + 104) / 2 = 103, and 103 less the close of 100 gives a change
            // of 3. The rate is 3 / 100 = 0.03.
            Assert.Equal(3f, first.ChangeNum);
            Assert.Equal(0.03f, first.ChangeRate, 5);
            Assert.Equal(SubPriceResultObject.PriceColor.Red, first.BuyColor);

            SubPriceResultObject second = PriceList.Instance().AddPrice(Quote("PLX", 101, 104, "2"));
            // The buy fell from 102 to 101 and turns Green, while the sell stayed at 104 and is
            // still Red.
            Assert.Equal(SubPriceResultObject.PriceColor.Green, second.BuyColor);
            Assert.Equal(SubPriceResultObject.PriceColor.Red, second.SellColor);
            // GetPrice hands back the newest quote object itself. GetList holds both quotes added
            // for PLX, hence the count of 2.
            Assert.Same(second, PriceList.Instance().GetPrice("PLX"));
            Assert.Equal(2, PriceList.Instance().GetList("PLX").Count);
        }

        [Fact]
        public void LimitChecksHoldOnBothSidesOfTheBound()
        {
            PriceList.Instance().AddPrice(Quote("PHX", 100, 101, "1"));
            PriceHelper.PriceCondition condition;
            float restrict;

            // With buy 100 and sell 101, the bound comes out as 100.5 for both sides. A buy passes
            // at or below it (100.5 passes, 100.6 fails); a sell passes at or above it (100.5
            // passes, 100.4 fails).
            Assert.True(PriceHelper.CheckOpenLimitPrice("PHX", EBuySell.Buy, 100.5f, 100, 101, out condition, out restrict));
            Assert.Equal(PriceHelper.PriceCondition.LessEqual, condition);
            Assert.Equal(100.5f, restrict);
            Assert.False(PriceHelper.CheckOpenLimitPrice("PHX", EBuySell.Buy, 100.6f, 100, 101, out condition, out restrict));

            Assert.True(PriceHelper.CheckOpenLimitPrice("PHX", EBuySell.Sell, 100.5f, 100, 101, out condition, out restrict));
            Assert.Equal(PriceHelper.PriceCondition.GreaterEqual, condition);
            Assert.False(PriceHelper.CheckOpenLimitPrice("PHX", EBuySell.Sell, 100.4f, 100, 101, out condition, out restrict));

            // A symbol that has no quote in PriceList fails the check.
            Assert.False(PriceHelper.CheckOpenLimitPrice("UNKNOWN", EBuySell.Buy, 1, 100, 101, out condition, out restrict));
        }

        [Fact]
        public void AlertsRiseOnlyInsideTheirTimeAndCondition()
        {
            var alerts = new List<AlertResultObject>();
            AlertManage.Instance().OnAlertResult = a => alerts.Add(a);
            DateTime day = DateTime.Today;
            // This config is active for the whole of today and watches the buy side with
            // Condition1 On at 110.
            var inTime = new AlertPriceConfigObject
            {
                SeqId = 1, Symbol = "ALX", BuySell = (int)AlertPriceConfigObject.eBuySell.BUY, StartTime = day, EndTime = day.AddDays(1).AddSeconds(-1),
                Value1 = 110, Condition1 = (int)AlertPriceConfigObject.eCondition.On, Value2 = 90, Condition2 = 0
            };
            // StartTime equals EndTime, both at midnight today, so its window has already passed.
            // With Value1 0, any buy price would meet its condition, which shows that the time
            // check alone keeps it quiet.
            var outOfTime = new AlertPriceConfigObject
            {
                SeqId = 2, Symbol = "ALX", BuySell = (int)AlertPriceConfigObject.eBuySell.BUY, StartTime = day, EndTime = day,
                Value1 = 0, Condition1 = (int)AlertPriceConfigObject.eCondition.On
            };
            AlertManage.Instance().SetPriceConfig(new List<AlertPriceConfigObject> { inTime, outOfTime });

            // The buy of 105 stays below 110. The sell of 120 is above 110 but is ignored, because
            // the config watches the buy side, so no alert fires.
            AlertManage.Instance().AddPrice(Quote("ALX", 105, 120, "1"));
            Assert.Empty(alerts);
            AlertManage.Instance().AddPrice(Quote("ALX", 111, 112, "2"));
            // The buy of 111 crosses 110. Single shows exactly one alert, from inTime, and its
            // Value is the buy price that triggered it.
            Assert.Same(inTime, alerts.Single().PriceConfig);
            Assert.Equal(111f, alerts[0].Value);

            alerts.Clear();
            AlertManage.Instance().SetAccountConfig(new List<AlertAccountConfigObject>
            {
                new AlertAccountConfigObject
                {
                    SeqId = 3, Type = (int)AlertAccountConfigObject.eType.RiskRatio, StartTime = day, EndTime = day.AddDays(1).AddSeconds(-1),
                    Value1 = 0.8f, Condition1 = (int)AlertAccountConfigObject.eCondition.On
                }
            });
            // Risk ratio 0.5 stays under the 0.8 bound, so nothing fires; 0.9 crosses it and
            // raises one Account alert.
            AlertManage.Instance().AddAccountCaptial(new AccountCaptialResultObject { RiskRatio = 0.5f });
            Assert.Empty(alerts);
            AlertManage.Instance().AddAccountCaptial(new AccountCaptialResultObject { RiskRatio = 0.9f });
            Assert.Equal(AlertResultObject.AlertType.Account, alerts.Single().Type);
            // Both configurations are cleared, so later tests that share AlertManage see no alerts
            // from this one.
            AlertManage.Instance().SetPriceConfig(null);
            AlertManage.Instance().SetAccountConfig(null);
        }

        /// <summary>
        /// Builds one HDX fill at price 100 with status 3, the value that parses as Completed
        /// above. The memo tag "Open:X;" or "Close:X;" names the holding the fill opens or closes.
        /// </summary>
        private static OrderBookObject Fill(string no, EBuySell bs, EOpenClose oc, int qty, string memo)
        {
            return OrderBookObject.Parse(Image("ORDA_demo", 0, "HDX", 4, qty, 5, 3, 6, no, 11, bs == EBuySell.Buy ? 0 : 1, 12, oc == EOpenClose.Open ? 1 : 2, 74, memo, 42, 100));
        }

        [Fact]
        public void ACloseMatchesItsOwnOpen()
        {
            HoldDetail.Instance().AddOrderBook(Fill("1", EBuySell.Buy, EOpenClose.Open, 5, "Open:A1;"));
            HoldDetail.Instance().AddOrderBook(Fill("2", EBuySell.Buy, EOpenClose.Open, 4, "Open:A2;"));
            HoldDetail.Instance().AddOrderBook(Fill("3", EBuySell.Sell, EOpenClose.Close, 4, "Close:A2;"));
            List<HoldDetailGroupObject> groups = HoldDetail.Instance().GetGroupList().Where(g => g.StockSymbol == "HDX").ToList();
            // Holding A1 opened 5 and is untouched. A2 opened 4 and its tagged close of 4 leaves
            // 0.
            Assert.Equal(5, groups.Single(g => g.InternalId == "A1").HoldQty);
            Assert.Equal(0, groups.Single(g => g.InternalId == "A2").HoldQty);

            // An untagged close takes the oldest holding first.
            HoldDetail.Instance().AddOrderBook(Fill("4", EBuySell.Sell, EOpenClose.Close, 2, ""));
            // Order 4 closes 2 from A1, so 5 - 2 = 3. The groups list was taken before this fill,
            // so the existing group objects are updated in place.
            Assert.Equal(3, groups.Single(g => g.InternalId == "A1").HoldQty);

            // A close larger than the holdings seen so far applies its remainder to the next holding.
            HoldDetail.Instance().AddOrderBook(Fill("5", EBuySell.Sell, EOpenClose.Close, 7, ""));
            HoldDetail.Instance().AddOrderBook(Fill("6", EBuySell.Buy, EOpenClose.Open, 6, "Open:A3;"));
            // Order 5 closes 7 while A1 holds only 3, leaving 4 still to close. A3 then opens 6
            // and loses those 4, so it holds 2.
            Assert.Equal(2, HoldDetail.Instance().GetGroupList().Single(g => g.InternalId == "A3").HoldQty);
            HoldDetail.Instance().AddOrderBook(Fill("7", EBuySell.Sell, EOpenClose.Close, 1, ""));
            Assert.Equal(0, groups.Single(g => g.InternalId == "A1").HoldQty);
            // Order 7 closes 1 from A3, so 2 - 1 = 1, and A1 stays at 0.
            Assert.Equal(1, HoldDetail.Instance().GetGroupList().Single(g => g.InternalId == "A3").HoldQty);
            // A tagged close that comes before its opening fill is applied to it.
            HoldDetail.Instance().AddOrderBook(Fill("8", EBuySell.Sell, EOpenClose.Close, 2, "Close:A4;"));
            HoldDetail.Instance().AddOrderBook(Fill("9", EBuySell.Buy, EOpenClose.Open, 3, "Open:A4;"));
            // The close of 2 waits until A4 opens with 3, leaving 3 - 2 = 1.
            Assert.Equal(1, HoldDetail.Instance().GetGroupList().Single(g => g.InternalId == "A4").HoldQty);

            var position = new AccountPositionResultObject { Symbol = "HDX", LongPosition = 3 };
            // This returns true because HDX has no position yet. The second add below returns
            // false but still replaces the stored position, as GetPosition then reads 1.
            Assert.True(HoldPosition.Instance().AddPosition(position));
            // With no limit orders queued, a close is still checked against the holding.
            OrderBooks.Instance().ClearOrderBooks();
            // Against a long position of 3, a sell close of 4 fails and a sell close of 3 passes.
            Assert.False(PriceHelper.CheckCloseLimitQty("HDX", EBuySell.Sell, 4));
            Assert.True(PriceHelper.CheckCloseLimitQty("HDX", EBuySell.Sell, 3));
            Assert.False(HoldPosition.Instance().AddPosition(new AccountPositionResultObject { Symbol = "HDX", LongPosition = 1 }));
            Assert.Equal(1, HoldPosition.Instance().GetPosition("HDX").LongPosition);
            // The object passed is the first position, not the replacement now stored, yet
            // GetPosition returns null afterwards.
            HoldPosition.Instance().RemovePosition(position);
            Assert.Null(HoldPosition.Instance().GetPosition("HDX"));
        }
    }
}
