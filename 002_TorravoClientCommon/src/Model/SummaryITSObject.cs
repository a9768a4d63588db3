/*
 * Builds the DDS open request for SUMMARY_ITS in both mode: ToString fills a MessageTO with the
 * command and five arguments, then returns the text that MessageComposer makes of it.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class SummaryITSObject
    {
        public override string ToString()
        {
            MessageTO objMessageTO = new MessageTO();
            objMessageTO.Command = "DDS";
            objMessageTO.Arguments = new List<string>();
            objMessageTO.Arguments.Add("open");
            objMessageTO.Arguments.Add("SUMMARY_ITS");
            objMessageTO.Arguments.Add("SUMMARY_ITS");
            objMessageTO.Arguments.Add("mode");
            objMessageTO.Arguments.Add("both");

            return MessageComposer.Compose(objMessageTO);
        }
    }
}
