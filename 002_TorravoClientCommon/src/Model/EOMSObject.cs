namespace Torravo.Client.Common.Model {
	/// <summary>
	/// Summary description for EOMSObject
	/// </summary>
	public class EOMSObject  {

	    /// <summary>
	    /// The instance ID of the order management system
	    /// </summary>
	    /// <value>The instance id.</value>
	    public string InstanceId { get; set;}

	    public override string ToString() {
	        MessageTO messageTO = new MessageTO();
	        // Builds the line with command "open" and arguments inst, OMSID_<id>, mode, image in
	        // that fixed order.
	        messageTO.Command = "open";
	        messageTO.Arguments = new System.Collections.Generic.List<string>();
	        messageTO.Arguments.Add("inst");
	        // The instance id is sent with an "OMSID_" prefix, so a null InstanceId yields just
	        // "OMSID_".
	        messageTO.Arguments.Add("OMSID_"+InstanceId);

	        messageTO.Arguments.Add("mode");
	        messageTO.Arguments.Add("image");
	        return MessageComposer.Compose(messageTO);
	    }
	}
}
