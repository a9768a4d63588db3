/*
 * Checks Common.Util helpers by their results: gzip and Base64 round trips, the MD5 string, and
 * CSV and XML files written and read back. It also checks date and math figures and the order of a
 * key combination. Last, a mail passed through MailSender's queue must reach a local SMTP server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading;
using Common.KeyHook;
using Common.Util;
using netDumbster.smtp;
using Xunit;

namespace Trader.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Gives a new path under the temp folder for each call without creating it, so tests never
        /// share files.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "trader-tests", Guid.NewGuid().ToString("N"));
            return dir;
        }

        [Fact]
        public void GZipRoundTripsBytesAndText()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('a', 1000) + "b");
            byte[] packed = GZipHelper.Compress(data);
            // 1000 repeats of one letter compress to fewer bytes than they take raw.
            Assert.True(packed.Length < data.Length);
            Assert.Equal(data, GZipHelper.Decompress(packed));
            Assert.Equal("价格 123", GZipHelper.DecompressText(GZipHelper.Base64ToByte(GZipHelper.ByteToBase64(GZipHelper.CompressText("价格 123")))));
        }

        [Fact]
        public void MD5OfValueAndKey()
        {
            // The expected value is the MD5 of "abc", so the key is appended to the value and the
            // digest comes back as lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.GetString("a", "bc"));
        }

        [Fact]
        public void CsvWrittenReadsBack()
        {
            string dir = TempDir();
            Directory.CreateDirectory(dir);
            var table = new DataTable();
            table.Columns.Add("名称");
            table.Columns.Add("Qty");
            table.Rows.Add("白银", "5");
            // A field holding a line break must be quoted on write and rejoined on read, so the
            // table still comes back with two rows.
            table.Rows.Add("第一行" + Environment.NewLine + "第二行", "6");
            string file = Path.Combine(dir, "orders.csv");
            new CSVhelper().WriteCSV(table, file);

            DataTable back = new CSVhelper().ReadCSV(file);
            Assert.Equal("名称", back.Columns[0].ColumnName);
            Assert.Equal("白银", back.Rows[0][0]);
            Assert.Equal("5", back.Rows[0][1]);
            Assert.Equal(2, back.Rows.Count);
            Assert.Equal("第一行" + Environment.NewLine + "第二行", back.Rows[1][0]);
        }

        public class Setting
        {
            public string Name { get; set; }
            public List<int> Values { get; set; }
        }

        [Fact]
        public void XmlFileRoundTripIntoANewFolder()
        {
            // Neither the temp folder nor sub exists yet, so SerializeFile has to create them.
            string file = Path.Combine(TempDir(), "sub", "setting.xml");
            XmlUtil.SerializeFile(new Setting { Name = "x", Values = new List<int> { 1, 2 } }, file);
            var back = (Setting)XmlUtil.DeserializeFile(typeof(Setting), file);
            Assert.Equal("x", back.Name);
            Assert.Equal(new[] { 1, 2 }, back.Values);
        }

        [Fact]
        public void DateTimeAndMathResults()
        {
            // Five days short of the tenth birthday gives 9; on the day itself it gives 10.
            Assert.Equal(9, DateTimeHelper.CalcAge(new DateTime(2000, 6, 15), new DateTime(2010, 6, 10)));
            Assert.Equal(10, DateTimeHelper.CalcAge(new DateTime(2000, 6, 15), new DateTime(2010, 6, 15)));
            // DiffSeconds gives the second time minus the first: 0:00:00 − 0:01:30 = −90.
            Assert.Equal(-90, DateTimeHelper.DiffSeconds(new DateTime(2020, 1, 1, 0, 1, 30), new DateTime(2020, 1, 1)));
            // 3725 = 3600 + 120 + 5; with 3605 the zero minutes are left out.
            Assert.Equal("1h2m5s", DateTimeHelper.FormatTimeBySecond(3725, "h", "m", "s"));
            Assert.Equal("1h5s", DateTimeHelper.FormatTimeBySecond(3605, "h", "m", "s"));

            double[] values = { 2, 4, 4, 4, 5, 5, 7, 9 };
            Assert.Equal(2, MathHelper.Min(values));
            Assert.Equal(9, MathHelper.Max(values));
            Assert.Equal(5, MathHelper.Average(values));
            // Deviations from the mean 5 square to 9, 1, 1, 1, 0, 0, 4 and 16, summing to 32,
            // divided by n − 1 = 7: the sample deviation, matched to 10 places.
            Assert.Equal(Math.Sqrt(32.0 / 7), MathHelper.StdDev(values), 10);
            // Successive differences are 4 and 1; one of the two exceeds 2, giving 50 percent.
            Assert.Equal(50, MathHelper.PNN(new double[] { 1, 5, 6 }, 2));
        }

        [Fact]
        public void KeysComeOutAsCtrlShiftAltThenTheLastKey()
        {
            // Alt appears twice but comes out once, modifiers come out as Ctrl, Shift, Alt, and of
            // the other keys only the last, B, is kept.
            var handle = new KeyDataGroupHandle { ListsIn = new List<string> { "Alt", "A", "Shift", "Ctrl", "Alt", "B" } };
            handle.Handle();
            Assert.Equal(new[] { "Ctrl", "Shift", "Alt", "B" }, handle.ListsOut);
        }

        [Fact]
        public void MailQueueSendsToTheServer()
        {
            // Binds port 25, which must be free for the test and may need rights to open.
            using (SimpleSmtpServer server = SimpleSmtpServer.Start(25))
            {
                MailSender.Instance().EnqueueItem("127.0.0.1", false, "u", "p", "m1", new MailAddress("from@example.com"),
                    new[] { "to@example.com" }, null, "Fill", false, "AG filled");
                // The queue sends on its own schedule, so this polls for up to 100 × 100 ms;
                // Single then fails if no mail or more than one arrived.
                for (int i = 0; i < 100 && server.ReceivedEmailCount == 0; i++)
                {
                    Thread.Sleep(100);
                }
                SmtpMessage mail = server.ReceivedEmail.Single();
                Assert.Equal("Fill", mail.Headers["Subject"]);
                Assert.Contains("AG filled", mail.MessageParts[0].BodyData);
            }
        }
    }
}
