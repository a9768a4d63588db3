namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Summary description for SubNewsObject
	/// </summary>
	public class SubNewsObject {

	    /// <summary>
	    /// Gets or sets the handle.
	    /// </summary>
	    /// <value>The handle.</value>
	    public string Handle { get; set;}

	    public override string ToString() {
	        MessageTO messageTO = new MessageTO();
	        // Builds a DDS command with arguments open, list, handle, NEWSLIST, mode, both in that
	        // fixed order.
	        messageTO.Command = "DDS";
	        messageTO.Arguments = new System.Collections.Generic.List<string>();
	        messageTO.Arguments.Add("open");
	        messageTO.Arguments.Add("list");
	        // Handle sits between "list" and "NEWSLIST", so a null Handle is still added as an
	        // argument.
	        messageTO.Arguments.Add(Handle);

	        messageTO.Arguments.Add("NEWSLIST");
	        messageTO.Arguments.Add("mode");
	        messageTO.Arguments.Add("both");
	        return MessageComposer.Compose(messageTO);
	    }
	}
}
