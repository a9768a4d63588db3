/*
 * Reads a seed id from a reply: Parse returns null for a null or empty message, otherwise an
 * object whose SeedId comes from attribute 486, or stays 0 when that attribute is absent.
 */
using Newtonsoft.Json;

namespace Torravo.Client.Common.Model
{
    public class SeedIdResultObject
    {
        private int _seedId;

        public int SeedId
        {
            get
            {
                return this._seedId;
            }
            set
            {
                this._seedId = value;
            }
        }

        public static SeedIdResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            SeedIdResultObject seedIdResultObject = new SeedIdResultObject();
            MessageTO messageTO = MessageParser.Parse(message, 1);
            if (messageTO.Attributes.ContainsKey(486))
            {
                // int.Parse throws on a non-numeric value, so a bad attribute surfaces as an
                // exception rather than a null.
                seedIdResultObject.SeedId = int.Parse(messageTO.Attributes[486]);
            }
            return seedIdResultObject;
        }
    }
}
