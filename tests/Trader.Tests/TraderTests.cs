/*
 * Runs the parts of the Trader client that need no window. These are the shipped config.xml and
 * symbols.xml files, the update check over HTTP against StandIn's server, the error-message
 * helpers, the formatting and workday helpers, and the classes that turn alerts, holdings,
 * positions and quotes into display rows. Several tests put state into shared singletons (AppInfo,
 * PriceList, HoldPosition, AlertManage), using symbols of their own. The alert-row test resets
 * AlertManage straight after building its rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Xunit;
using TraderCommon = Torravo.Client.Trader.Util.Common;

namespace Trader.Tests
{
    /// <summary>What of 003 runs without WPF: its settings files, helpers and row models.</summary>
    public class TraderTests
    {
        [Fact]
        public void TheShippedSettingsReadAndWriteBack()
        {
            // The program finds its files as BaseDirectory + name; the test host gives its folder
            // without the closing separator a program's has, so the shipped files go there.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // A file is copied only when BaseDirectory plus name differs from Path.Combine, which
            // happens when BaseDirectory lacks its trailing separator.
            foreach (string name in new[] { "config.xml", "symbols.xml" })
                if (folder + name != System.IO.Path.Combine(folder, name))
                    System.IO.File.Copy(System.IO.Path.Combine(folder, name), folder + name, true);
            // Read loads config.xml. The shipped file must select a server that points at the
            // local host, has DirectIP off and has no price alerts.
            AppConfigObject config = new AppConfigObject().Read();
            NetworkConfig server = config.ServerList.Single(s => s.Code == config.CurServer);
            Assert.Equal("127.0.0.1", server.CSSMIP);
            Assert.False(server.DirectIP);
            Assert.Empty(config.PriceAlert);

            SymbolConfigObject symbols = new SymbolConfigObject().Read();
            // ToMainSymbolList reduces the shipped symbol file to its main codes, and the array
            // compare also checks their order.
            Assert.Equal(new[] { "AG", "CU", "NI" }, symbols.Symbols.ToMainSymbolList());

            var alert = new AlertPriceConfigObject { SeqId = 7, Symbol = "AG", BuySell = 1, Value1 = 5100.5f, Condition1 = 1, StartTime = DateTime.Today };
            config.PriceAlert.Add(alert);
            // Write saves the added alert, so a new AppConfigObject reads it back. The float
            // 5100.5 must come through the round trip exactly.
            config.Write();
            try
            {
                AlertPriceConfigObject back = new AppConfigObject().Read().PriceAlert.Single();
                Assert.Equal(5100.5f, back.Value1);
                Assert.Equal("AG", back.Symbol);
            }
            finally
            {
                // The finally clears the alerts and writes again, so the shipped file goes back to
                // no alerts and the Assert.Empty above still holds on the next run.
                config.PriceAlert.Clear();
                config.Write();
            }
        }

        [Fact]
        public void TheUpdateCheckAnswersEveryTime()
        {
            // Each check closes its probe's response, so later checks in one process get a connection.
            AppInfo.Instance().CurNetwork = new NetworkConfig { UpdateURL = string.Format("http://{0}:{1}/update.xml", StandIn.Settings.Host, StandIn.Settings.HttpPort) };
            // Three reads in a row must each return the SoftVersion from the server's settings.
            for (int i = 0; i < 3; i++)
                Assert.Equal(StandIn.Settings.SoftVersion, new UpdateConfigObject().Read().SoftVersion);
        }

        [Fact]
        public void ErrorHelpersNameKnownCodesAndShowUnknownOnes()
        {
            // Known codes map to fixed Chinese messages. An unknown code such as 999 comes back in
            // a message that contains the number.
            Assert.Equal("密码过期", SSMErrorHelper.GetMessage(12));
            Assert.Contains("999", SSMErrorHelper.GetMessage(999));
            // OrderErrorHelper takes two codes, and when the pair is unknown both numbers appear
            // in the text.
            Assert.Equal("平仓手数不足", OrderErrorHelper.GetMessage(-5, -50002));
            string unknown = OrderErrorHelper.GetMessage(-5, -1);
            Assert.Contains("-5", unknown);
            Assert.Contains("-1", unknown);
            // ITSErrorHelper follows the same rule: 110 gives a message, and 4242 is echoed back.
            Assert.False(string.IsNullOrEmpty(ITSErrorHelper.GetMessage(110)));
            Assert.Contains("4242", ITSErrorHelper.GetMessage(4242));
        }

        [Fact]
        public void FormattingAndLastWorkday()
        {
            // Expected strings are built with the same format strings under the current culture,
            // so these asserts hold in any locale.
            Assert.Equal(20.5f.ToString("N2"), 20.5f.FormatToPrice(2));
            Assert.Equal(1234.5.ToString("#,##0.00"), TraderCommon.FormatToData(1234.5));
            // With the range flag, 0.1 is shown as a signed percentage.
            Assert.Equal("+10%", TraderCommon.FormatNumberOrRange(0.1f, true));
            // FormatSymbolNumber drops the "<=" prefix and keeps the number.
            Assert.Equal("300", TraderCommon.FormatSymbolNumber("<=300"));
            // Monday 2026-12-14 goes back to Friday; Wednesday to Tuesday.
            Assert.Equal(new DateTime(2026, 12, 11), TraderCommon.GetLastWorkday(new DateTime(2026, 12, 14)));
            // For a day other than Monday, the result is the day before.
            Assert.Equal(new DateTime(2026, 12, 15), TraderCommon.GetLastWorkday(new DateTime(2026, 12, 16)));
        }

        [Fact]
        public void AlertSettingsBecomeRows()
        {
            // DataProcess takes its rows from AppInfo's AppConfig: one price alert and one account
            // alert here. The account row's object is the Username.
            AppInfo.Instance().AppConfig = new AppConfigObject
            {
                Username = "demo",
                PriceAlert = new List<AlertPriceConfigObject>
                {
                    new AlertPriceConfigObject { SeqId = 1, Symbol = "AG", BuySell = 2, Condition1 = 1, Value1 = 110, Condition2 = 1, Value2 = 95.5f, AlertPop = 1, AlertSound = 1 }
                },
                AccountAlert = new List<AlertAccountConfigObject>
                {
                    new AlertAccountConfigObject { SeqId = 2, Type = 1, Condition1 = 1, Value1 = 80, AlertSound = 1 }
                }
            };
            List<AlertResultObjectVO> rows = new AlertResultObjectVO().DataProcess();
            // Cleared straight away, so later tests start with no alert configurations in
            // AlertManage.
            AlertManage.Instance().SetPriceConfig(null);
            AlertManage.Instance().SetAccountConfig(null);

            AlertResultObjectVO price = rows.Single(r => r.SeqId == 1);
            Assert.Equal("行情预警", price.AlertType);
            // Condition 1 reads as ≥ on the first bound and ≤ on the second, and the two bounds
            // are joined in one string. 110 prints with no decimals and 95.5 keeps its decimal.
            Assert.Equal("卖出价≥110、卖出价≤95.5", price.AlertConditions);
            // AlertPop and AlertSound are both 1, so two ways are listed; the risk row below has
            // only sound.
            Assert.Equal("信息、声音", price.AlertWay);
            AlertResultObjectVO risk = rows.Single(r => r.SeqId == 2);
            // Type 1 gives the risk-ratio wording, and Value1 80 is shown as 80% as given.
            Assert.Equal("风险率≥80%", risk.AlertConditions);
            Assert.Equal("声音", risk.AlertWay);
            Assert.Equal("demo", risk.AlertObject);
        }

        [Fact]
        public void HoldingsBecomeRowsPricedAgainstTheQuote()
        {
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "HGX", NameCN = "测试", Buy = 100, Sell = 102, UpdateTime = "1", DecimalNum = 2 });
            HoldPosition.Instance().AddPosition(new AccountPositionResultObject { Symbol = "HGX", LongPosition = 2, LongAvgPrice = 90 });
            var groups = new List<HoldDetailGroupObject>
            {
                new HoldDetailGroupObject { StockSymbol = "HGX", BuySell = EBuySell.Buy, HoldQty = 2, Price = 90, TranscationNumber = "T1" }
            };
            HoldDetailGroupObjectVO row = new HoldDetailGroupObjectVO().DataProcess(groups).Single();
            Assert.Equal("买入", row.BuySell);
            Assert.Equal("测试", row.Name);
            // For this buy holding, the now price is the quote's Sell of 102, formatted with the
            // quote's DecimalNum of 2. The average price is the group's Price of 90.
            Assert.Equal(102f.FormatToPrice(2), row.NowPrice);
            Assert.Equal(90f.FormatToPrice(2), row.AvgPrice);
            // An empty list yields null here, while the position rows below give an empty list.
            Assert.Null(new HoldDetailGroupObjectVO().DataProcess(new List<HoldDetailGroupObject>()));
        }

        [Fact]
        public void PositionsAndQuotesBecomeRows()
        {
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "APX", NameCN = "甲", Buy = 100, Sell = 101, High = 105, Low = 95, ClosePrice = 102, UpdateTime = "1", Multiplier = 1, DecimalNum = 2 });
            var positions = new List<AccountPositionResultObject>
            {
                new AccountPositionResultObject { AccountId = "demo", Symbol = "APX", LongPosition = 3, LongAvgPrice = 99, TodayOpenLongQty = 1, BODLongPosition = 2 },
                new AccountPositionResultObject { AccountId = "demo", Symbol = "APY", ShortPosition = 2, ShortAvgPrice = 50 }
            };
            List<AccountPositionResultObjectVO> rows = new AccountPositionResultObjectVO().DataProcess(positions);
            AccountPositionResultObjectVO longRow = rows[0];
            Assert.Equal("买入", longRow.Direction);
            Assert.Equal(3, longRow.TotalHoldings);
            // DayHoldings and HistoryHoldings come from TodayOpenLongQty and BODLongPosition.
            Assert.Equal(1, longRow.DayHoldings);
            Assert.Equal(2, longRow.HistoryHoldings);
            Assert.Equal(101f.FormatToPrice(2), longRow.LastPrice);
            // The long of 3 at an average of 99 is valued at the Sell of 101, so (101 - 99) × 3 =
            // 6.
            Assert.Equal(TraderCommon.FormatToData(6f), longRow.FloatingProfit);
            // APY has no quote and holds only a short of 2, yet it still becomes a row, with its
            // direction taken from that short.
            Assert.Equal("卖出", rows[1].Direction);
            Assert.Equal(2, rows[1].TotalHoldings);
            Assert.Empty(new AccountPositionResultObjectVO().DataProcess(new List<AccountPositionResultObject>()));

            SubPriceResultObjectVO quote = new SubPriceResultObjectVO().ObjectTransform(PriceList.Instance().GetPrice("APX"));
            Assert.Equal("甲", quote.NameCN);
            // Latest is the midpoint of Buy 100 and Sell 101. Measured against the close of 102,
            // High 105 is Red, while Low 95 and Latest 100.5 are Green.
            Assert.Equal(100.5f, quote.Latest);
            Assert.Equal(SubPriceResultObject.PriceColor.Red, quote.HighColor);
            Assert.Equal(SubPriceResultObject.PriceColor.Green, quote.LowColor);
            Assert.Equal(SubPriceResultObject.PriceColor.Green, quote.LatestColor);
            // ASK holds a single level: the Sell of 101.
            Assert.Equal(101f, quote.ASK.Single());
        }

        [Fact]
        public void UpperLimitHoldsOnBothSides()
        {
            PriceList.Instance().AddPrice(new SubPriceResultObject { StockSymbol = "ULX", Buy = 100, Sell = 101, PriceSpread = 5, UpdateTime = "1" });
            double upper;
            // With 100 and a PriceSpread of 5, the bound is 105. 103 lies 2 below it; 106 is past
            // it, so the call returns 0.
            Assert.Equal(2f, PriceHelper.GetUpperLimit("ULX", 103, 100, out upper));
            Assert.Equal(105, upper);
            Assert.Equal(0f, PriceHelper.GetUpperLimit("ULX", 106, 100, out upper));
            // An unknown symbol returns 0 and also sets upper to 0.
            Assert.Equal(0f, PriceHelper.GetUpperLimit("NONE", 1, 100, out upper));
            Assert.Equal(0, upper);
        }
    }
}
