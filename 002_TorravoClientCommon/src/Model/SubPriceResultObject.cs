/*
 * Turns price-feed text into quote objects and keeps them current through the shared CachePrice
 * store. Parse splits the text with MessageParser, takes an identifier from the first argument and
 * reads the command. An image message starts a fresh object, fills it and saves it under that
 * identifier. An update message merges its fields into the object fetched from the cache and saves
 * it again. ParseDelta does the field mapping for both paths, and an update for an identifier with
 * nothing cached yields null.
 */
using System;
using System.Globalization;

using Torravo.Client.Common.Base;

namespace Torravo.Client.Common.Model {
	public class SubPriceResultObject {

		/// <summary>
		/// Member values match the text codes read from attribute 3314, so "1" to "4" map to these
		/// members in ParseDelta.
		/// </summary>
		public enum PriceUnit : int 
		{
			Gram = 1,
			KiloGram = 2,
			Ton = 3,
			Barrel = 4
		}

		/// <summary>
		/// ParseDelta never sets BuyColor or SellColor, so they stay at the default 0, Red, unless
		/// other code assigns them.
		/// </summary>
		public enum PriceColor : int
		{
			Red = 0,
			Green = 1
		}


		public string StockSymbol {
			get;
			set;
		}

		public string NameEN {
			get;
			set;
		}

		public string NameCN {
			get;
			set;
		}

        public float Buy {
			get;
			set;
		}

		public float Sell {
			get;
			set;
		}

		public float High {
			get;
			set;
		}

		public float Low {
			get;
			set;
		}

		public string Currency {
			get;
			set;
		}

		public string Market {
			get;
			set;
		}

		public int Multiplier {
			get;
			set;
		}

		public int MaxQty {
			get;
			set;
		}

		public int MaxHoldQty {
			get;
			set;
		}

		public float MinPriceSpread {
			get;
			set;
		}

		public float PriceSpread {
			get;
			set;
		}

		public float ClosePrice {
			get;
			set;
		}

		public float MarginRate {
			get;
			set;
		}

		public float DelayRate {
			get;
			set;
		}

		public string UpdateTime {
			get;
			set;
		}

		public string UpdateDate {
			get;
			set;
		}

		public PriceUnit Unit {
			get;
			set;
		}

		public int DecimalNum {
			get;
			set;
		}

		public float ChangeNum {
			get;
			set;
		}

		public float ChangeRate {
			get;
			set;
		}

		public PriceColor BuyColor {
			get;
			set;
		}

		public PriceColor SellColor {
			get;
			set;
		}

		public bool IsUpdateTimeChanged {
			get;
			set;
		}



        /// <summary>
        /// Copies only the fields whose numeric keys are present onto obj and returns the same
        /// instance, so an update keeps every cached value it does not mention. Prices are read
        /// with the invariant culture (a dot decimal); float.Parse and int.Parse throw on malformed text.
        /// </summary>
        private static SubPriceResultObject ParseDelta(SubPriceResultObject obj, MessageTO message)
		{
            if (message.Attributes.ContainsKey(0))
            {
                obj.StockSymbol = message.Attributes[0];
            }

            if (message.Attributes.ContainsKey(21))
            {
                obj.NameEN = message.Attributes[21];
            }

		    if (message.Attributes.ContainsKey(505))
		    {
		        obj.NameCN = message.Attributes[505];
		    }

		    if (message.Attributes.ContainsKey(23))
			{
				obj.Currency = message.Attributes[23];
			}

            if (message.Attributes.ContainsKey(20))
            {
                obj.Market = message.Attributes[20];
            }

            // Key 1 fills Sell and key 2 fills Buy.
            if (message.Attributes.ContainsKey(1))
            {
                obj.Sell = float.Parse(message.Attributes[1], CultureInfo.InvariantCulture);
            }

            if (message.Attributes.ContainsKey(2))
            {
                obj.Buy = float.Parse(message.Attributes[2], CultureInfo.InvariantCulture);
            }

            if (message.Attributes.ContainsKey(37))
			{
				obj.High = float.Parse(message.Attributes[37], CultureInfo.InvariantCulture);
			}

			if (message.Attributes.ContainsKey(32))
			{
				obj.Low = float.Parse(message.Attributes[32], CultureInfo.InvariantCulture);
			}

            if (message.Attributes.ContainsKey(504))
			{
				// The int fields are parsed with the current culture, while every float field uses
				// the invariant culture.
				obj.Multiplier = int.Parse(message.Attributes[504]);
			}

			if (message.Attributes.ContainsKey(2031))
			{
				obj.MaxQty = int.Parse(message.Attributes[2031]);
			}

		    if (message.Attributes.ContainsKey(194))
		    {
		        obj.MaxHoldQty = int.Parse(message.Attributes[194]);
		    }

		    if (message.Attributes.ContainsKey(3307))
		    {
		        obj.MinPriceSpread = float.Parse(message.Attributes[3307], CultureInfo.InvariantCulture);
		    }
		    if (message.Attributes.ContainsKey(3308))
		    {
		        obj.PriceSpread = float.Parse(message.Attributes[3308], CultureInfo.InvariantCulture);
		    }

		    if (message.Attributes.ContainsKey(31))
			{
				obj.ClosePrice = float.Parse(message.Attributes[31], CultureInfo.InvariantCulture);
			}

            if (message.Attributes.ContainsKey(3301))
            {
                obj.MarginRate = float.Parse(message.Attributes[3301], CultureInfo.InvariantCulture);
            }

			// An unrecognized code leaves both Unit and DecimalNum as they were, which on a fresh
			// object is 0 for each. DecimalNum is 2 for Gram and Barrel and 0 for KiloGram and
			// Ton.
			if (message.Attributes.ContainsKey(3314))
			{
				switch (message.Attributes[3314])
				{
					case "1":
						obj.Unit = PriceUnit.Gram;
                        obj.DecimalNum = 2;
						break;
					case "2":
						obj.Unit = PriceUnit.KiloGram;
                        obj.DecimalNum = 0;
						break;
					case "3":
						obj.Unit = PriceUnit.Ton;
                        obj.DecimalNum = 0;
						break;
					case "4":
						obj.Unit = PriceUnit.Barrel;
                        obj.DecimalNum = 2;
						break;
					default:
						break;
				}
			}

		    if (message.Attributes.ContainsKey(3306))
		    {
		        obj.DelayRate = float.Parse(message.Attributes[3306], CultureInfo.InvariantCulture);
		    }


            if (message.Attributes.ContainsKey(33))
            {
                obj.UpdateTime = message.Attributes[33];
            }

            if (message.Attributes.ContainsKey(134))
            {
                obj.UpdateDate = message.Attributes[134];
            }

            // This fallback runs after every merge, not only on images. For example, an image
            // without key 2 and with ClosePrice 12.5 gets Buy 12.5. If ClosePrice is also absent,
            // Buy stays 0.
            if (obj.Buy == 0)
            {
                obj.Buy = obj.ClosePrice;
            }

            if (obj.Sell == 0)
            {
                obj.Sell = obj.ClosePrice;
            }

            return obj;
		}


        /// <summary>
        /// This is a shallow copy, but every field is a string, number, enum or bool. Later
        /// in-place changes by ParseDelta to the source object do not reach the copy.
        /// </summary>
        public SubPriceResultObject Clone()
        {
            return (SubPriceResultObject) this.MemberwiseClone();
        }


		public static SubPriceResultObject Parse(string message) {

			// Null or empty input returns null before any parsing.
			if (string.IsNullOrEmpty(message)) {
				return null;
			}

            SubPriceResultObject obj = null;

		    var messageTO = MessageParser.Parse(message, 1);
			// The identifier is the text after the first underscore, so "x_ABC" gives "ABC". A pos
			// of -1 (no underscore) and a pos of 0 (leading underscore) are both rejected.
			int pos = messageTO.Arguments[0].IndexOf('_');

			if (pos <= 0)
			{
				return null;
			}

			string identifier = messageTO.Arguments[0].Substring(pos + 1);
			
			// The command comes from the raw text through a separate parser call, not from
			// messageTO.
			string command = MessageParser.ParseCommand(message);

			if (command == "image")
			{
                // An image starts from a blank object, so fields absent from it keep their
                // defaults rather than values from an earlier image.
                obj = new SubPriceResultObject();

                obj = ParseDelta(obj, messageTO);

                CachePrice.Instance().Save(identifier, obj);
			}
			else if (command == "update") 
			{
                obj = CachePrice.Instance().Get(identifier);

                if (obj != null)
                {
                    obj = ParseDelta(obj, messageTO);
                    // On updates StockSymbol is forced to the identifier, overriding any key 0 the
                    // update carried. On images StockSymbol comes only from key 0.
                    obj.StockSymbol = identifier;

                    CachePrice.Instance().Save(identifier, obj);
                }
			}

			// Returns null for any command other than image or update, and for an update with no
			// cached entry.
			return obj;
		}

	}

}
