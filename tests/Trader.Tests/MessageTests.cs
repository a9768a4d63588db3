/*
 * Checks the pipe-delimited message text. MessageComposer writes the command, then each argument,
 * then each attribute as a numeric key followed by its value, and ends every field with a pipe;
 * MessageParser reads that text back into a MessageTO.
 */
using System.Collections.Generic;
using Torravo.Client.Common;
using Xunit;

namespace Trader.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ComposeThenParseKeepsArgumentsAndAttributes()
        {
            var msg = new MessageTO
            {
                Command = "image",
                Arguments = new List<string> { "12_AG" },
                Attributes = new Dictionary<int, string> { { 0, "AG" }, { 2, "5012.5" } }
            };
            string text = MessageComposer.Compose(msg);
            Assert.Equal("image|12_AG|0|AG|2|5012.5|", text);

            // Passing 1 makes the one field after the command an argument. The call in the next
            // test passes no count, so its first field is read as a key instead.
            MessageTO back = MessageParser.Parse(text, 1);
            Assert.Equal("image", back.Command);
            Assert.Equal(new[] { "12_AG" }, back.Arguments);
            Assert.Equal("AG", back.Attributes[0]);
            Assert.Equal("5012.5", back.Attributes[2]);
        }

        [Fact]
        public void ParseStopsAtATagThatIsNotANumber()
        {
            // The pairs read as 39 then "12"; next comes "x", which is not a number, so parsing
            // stops there and the 7 and 25 pairs are never read.
            MessageTO back = MessageParser.Parse("error|39|12|x|7|25|late|");
            Assert.Equal("error", back.Command);
            Assert.Single(back.Attributes);
            Assert.Equal("12", back.Attributes[39]);
        }
    }
}
