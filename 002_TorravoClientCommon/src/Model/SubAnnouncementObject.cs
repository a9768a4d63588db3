namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Subscribes to the announcements pushed under Handle, as SubNewsObject does for news.
	/// </summary>
	public class SubAnnouncementObject {
	    public string Handle { get; set;}

	    public override string ToString() {
	        MessageTO messageTO = new MessageTO();
	        messageTO.Command = "DDS";
	        messageTO.Arguments = new System.Collections.Generic.List<string>();
	        messageTO.Arguments.Add("open");
	        messageTO.Arguments.Add("list");
	        messageTO.Arguments.Add(Handle);
	        messageTO.Arguments.Add("ANNLIST");
	        messageTO.Arguments.Add("mode");
	        messageTO.Arguments.Add("both");
	        return MessageComposer.Compose(messageTO);
	    }
	}
}
