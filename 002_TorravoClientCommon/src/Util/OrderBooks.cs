/*
 * Keeps one process-wide book of orders keyed by OrderId, and turns user actions into order,
 * change and cancel requests. Each incoming order report goes through AddOrderBook, which
 * classifies it, picks the key it is filed under, and merges it into the stored entry using a
 * per-type handler. Legs of a stop-gain/stop-loss group are collected into a single entry, which
 * is summarised only once every expected leg has arrived. GetList and CheckLimitOrder read the
 * same dictionary, and every access to it happens under mLock. Placing orders builds requests with
 * an IQ.OrderProcess and sends them through ITSService; closing at market first checks the free
 * position and may ask the user to cancel queued orders.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using System.Windows.Forms;

namespace Torravo.Client.Common.Util
{
	public class OrderBooks
	{
		/// <summary>
		/// Raised by CancelLimitOrder once for each queued order the user agreed to cancel; the
		/// book itself sends no cancel request for them.
		/// </summary>
		public delegate void CancelOrderByMarket(OrderBookObject oOrder);

		private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public enum SearchType
		{
			All,
			CashInOut,
			LimitOrder,
			Completed
		}

		/// <summary>
		/// Created eagerly and returned by Instance, so every caller shares this one book and its
		/// dictionary.
		/// </summary>
		private static OrderBooks m_pInstance = new OrderBooks();

		/// <summary>
		/// Keyed by the OrderId set in DetermineOrderId: the order number for single orders, the
		/// group id for grouped legs, and the group id plus "O" for a filled opening leg that
		/// HandleStopGainLossOrder2 splits out.
		/// </summary>
		private Dictionary<string, OrderBookObject> m_dicOrders;

		private IQ.OrderProcess m_reqController;

		/// <summary>
		/// Guards m_dicOrders. The handlers run inside AddOrderBook's lock, so they write to the
		/// dictionary without taking the lock again.
		/// </summary>
		private object mLock;
		public CancelOrderByMarket OnCancelOrder;

		private OrderBooks()
		{
			m_dicOrders = new Dictionary<string, OrderBookObject>();
			m_reqController = new IQ.OrderProcess();
			mLock = new Object();
		}

		public static OrderBooks Instance()
		{
			return m_pInstance;
		}

		/// <summary>
		/// A null report is ignored. If a report's OrderId is already stored, the report is merged
		/// into the stored object; otherwise the report itself becomes the entry.
		/// </summary>
		public void AddOrderBook(OrderBookObject oOrgOrder)
		{			
			if (oOrgOrder == null)
			{
				return;
			}

			lock (mLock)
			{
				DetermineDealType(oOrgOrder);		
				DetermineOrderId(oOrgOrder);

			
				OrderBookObject oDes = null;		

				if (m_dicOrders.ContainsKey(oOrgOrder.OrderId))
				{				
					oDes = m_dicOrders[oOrgOrder.OrderId];

				} else {

					oDes = oOrgOrder;
					// These expected leg counts are placeholders until HandleStopGainLossOrder
					// sets real ones. While they stay at 99, the count comparison in
					// HandleStopGainLossOrder2 fails for any group with fewer legs, so no summary
					// is built.
					oDes.OpenNeedOrder = 99;
					oDes.CloseNeedOrders = 99;

				}
			
				switch (oOrgOrder.DealType)
				{
					case EDealType.MarketOrder: 
						HandleMarkOrder(oDes, oOrgOrder);
						break;
					case EDealType.LimitOrder:				
						HandleLimitOrder(oDes, oOrgOrder);
						break;
					case EDealType.TraceOrder:
						HandleTraceOrder(oDes, oOrgOrder);					
						break;
					case EDealType.StopGainOrder:					
						HandleStopGainOrder(oDes, oOrgOrder);
						break;
					case EDealType.StopLossOrder:					
						HandleStopLossOrder(oDes, oOrgOrder);
						break;
					case EDealType.StopGainLossOrder:
						// For a new group, the report would otherwise be both the entry and one of
						// its own legs. The clone, which carries the 99 counts, becomes the entry,
						// and oOrgOrder is kept as the leg, so merges into the entry leave the
						// leg's data alone.
						if (oDes == oOrgOrder)
						{
							oDes = (OrderBookObject)oOrgOrder.Clone();
						}
						HandleStopGainLossOrder2(oDes, oOrgOrder);
						break;
				}

				// Writes back under the possibly cloned object, under mLock like GetList.
				m_dicOrders[oDes.OrderId] = oDes;
			}
		}

		/// <summary>
		/// Tests run in order and the first match wins: SubmitType 1, then the 1024*16384 bit, then
		/// a non-empty GroupId, then the 1024*512 and 1024*1024 bits, then SubmitType 0. For
		/// example, a report with a GroupId and the 1024*512 bit becomes StopGainLossOrder. A
		/// report matching none keeps the DealType it arrived with.
		/// </summary>
		private void DetermineDealType(OrderBookObject n)
		{
			if (n.SubmitType == 1)
			{
				// Market Order
				n.DealType = EDealType.MarketOrder;
			}
			else if ((n.CombinedTypeBit & 1024 * 16384) == 1024 * 16384)
			{
				// Trace Order
				n.DealType = EDealType.TraceOrder;
			}
			else if (!string.IsNullOrEmpty(n.GroupId))
			{
				n.DealType = EDealType.StopGainLossOrder;

			}
			else if ((n.CombinedTypeBit & 1024 * 512) == 1024 * 512)
			{
				n.DealType = EDealType.StopGainOrder;
			}
			else if ((n.CombinedTypeBit & 1024 * 1024) == 1024 * 1024)
			{
				n.DealType = EDealType.StopLossOrder;
			}
			else if (n.SubmitType == 0)
			{
				n.DealType = EDealType.LimitOrder;
			}
		}

		/// <summary>
		/// Every report of one group gets the same OrderId, so they all merge into one entry. For
		/// OAO, the id is the text after the 13-character "OAO:OAOGroup=" up to the first comma;
		/// for example, "OAO:OAOGroup=G7,SEQ=2" gives "G7".
		/// </summary>
		private void DetermineOrderId(OrderBookObject n)
		{
			// OrderId用于标记一笔委托，其余功能性的单子都属于这笔委托表中的记录
			if (n.DealType == EDealType.StopGainLossOrder)
			{
				if (n.GroupId.StartsWith("OAO"))
				{
					//OAOGroup=
					int index = "OAO:OAOGroup=".Length;
					int endIndex = n.GroupId.IndexOf(',');
					if (endIndex != -1)
					{
						n.OrderId = n.GroupId.Substring(index, endIndex - index);
					}
					else
					{
						n.OrderId = n.GroupId.Substring(index);
					}
				}
				else if (n.GroupId.StartsWith("OCO"))
				{
					//OCOGroup=
					int index = "OCO:OCOGroup=".Length;
					// Takes the whole remainder after "OCO:OCOGroup=", commas included, unlike the
					// OAO branch.
					n.OrderId = n.GroupId.Substring(index);
				}
				else
				{
					// A GroupId with neither prefix keys the entry by its own order number.
					n.OrderId = n.OrderNumber;
				}
			}
			else
			{
				n.OrderId = n.OrderNumber;
			}
		}
		
		/// <summary>
		/// Copies only these seven fields. OrderNumber, GroupId, StockSymbol and BuySell of an
		/// existing entry stay as they were in its first report.
		/// </summary>
		private void CopyAll(OrderBookObject oDes, OrderBookObject oSrc)
		{
			oDes.LimitedPrice = oSrc.LimitedPrice;
			oDes.TranscationNumber = oSrc.TranscationNumber;
			oDes.OrderId = oSrc.OrderId;
			oDes.Price = oSrc.Price;
			oDes.Qty = oSrc.Qty;
			oDes.QueueQty = oSrc.QueueQty;
			oDes.Status = oSrc.Status;
		}

		private void HandleMarkOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			CopyAll(oDes, oSrc);
		}

		private void HandleLimitOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			CopyAll(oDes, oSrc);
			// Rebuilt on every report, so it always holds exactly this order's own number.
			oDes.CancelIds = new List<string>();
			oDes.CancelIds.Add(oDes.OrderNumber);
			oDes.DelegatePrice = oSrc.LimitedPrice;
		}

		private void HandleTraceOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			CopyAll(oDes, oSrc);
			oDes.CancelIds = new List<string>();
			oDes.CancelIds.Add(oDes.OrderNumber);

			//	"GroupId": "TRACE:TRIGGER=2013.6000,TOLER=0";"			
			string[] trace = oDes.GroupId.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			// Reads the TRACE: segment of the stored entry's GroupId. For example,
			// "TRACE:TRIGGER=2013.6000,TOLER=0" sets DelegatePrice to 2013.6 and MaxDeltaPrice to
			// 0. The invariant culture makes "." the decimal separator, and a value float.Parse
			// cannot read throws out of AddOrderBook.
			foreach (string t in trace)
			{
				if (t.StartsWith("TRACE:"))
				{
					string[] p = t.Substring("TRACE:".Length).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string s in p)
					{
						if (s.StartsWith("TRIGGER="))
						{
							oDes.DelegatePrice = float.Parse(s.Substring("TRIGGER=".Length), CultureInfo.InvariantCulture);
						}
						else if (s.StartsWith("TOLER="))
						{
							oDes.MaxDeltaPrice = float.Parse(s.Substring("TOLER=".Length), CultureInfo.InvariantCulture);
						}
					}
				}
			}			
		}


		private void HandleStopGainOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			CopyAll(oDes, oSrc);
			// The trigger price arrives in LimitedPrice. Moving it here and zeroing LimitedPrice
			// leaves the stop level only in StopGainPrice.
			oDes.StopGainPrice = oDes.LimitedPrice;			
			oDes.LimitedPrice = 0;
			oDes.CancelIds = new List<string>();
			oDes.CancelIds.Add(oDes.OrderNumber);
		}

		private void HandleStopLossOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			CopyAll(oDes, oSrc);
			// Same move as the stop-gain case, into StopLossPrice.
			oDes.StopLossPrice = oDes.LimitedPrice;
			oDes.LimitedPrice = 0;
			oDes.CancelIds = new List<string>();
			oDes.CancelIds.Add(oDes.OrderNumber);
		}

		/// <summary>
		/// Drops the first leg with the same OrderNumber and appends oSrc. Each leg therefore
		/// appears once with its latest report, moved to the end, which changes the index order
		/// HandleStopGainLossOrder2 reads.
		/// </summary>
		private void RemoveOrder(List<OrderBookObject> orders, OrderBookObject oSrc)
		{
			for (int i = 0; i < orders.Count; i++)
			{
				OrderBookObject oDes = orders[i];
				if (oSrc.OrderNumber == oDes.OrderNumber)
				{
					orders.RemoveAt(i);
					break;
				}
			}

			orders.Add(oSrc);
		}


		/// <summary>
		/// Records one leg report in the group entry and sets how many legs the group expects. An
		/// OCO group has only close legs and expects two. Otherwise one opening leg is expected;
		/// reports not ending in "SEQ=1" set the close count to two when "OCO" appears after the
		/// start of GroupId, else one. A SEQ=1 report leaves the close count as it was, which is 99
		/// on a new entry.
		/// </summary>
		private void HandleStopGainLossOrder(OrderBookObject oDes, OrderBookObject oSrc)
		{
			string groupData = oSrc.GroupId;
			if(string.IsNullOrEmpty(groupData))
			{
				return;
			}

			if (groupData.StartsWith("OCO"))
			{
				if (oDes.CloseOrders == null)
				{
					oDes.CloseOrders = new List<OrderBookObject>();
				}

				RemoveOrder(oDes.CloseOrders, oSrc);

				oDes.OpenNeedOrder = 0;
				oDes.CloseNeedOrders = 2;
			}
			else
			{
				string[] groupId = oSrc.GroupId.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				if (groupId == null || groupId.Length == 0)
				{
					return;
				}

				oDes.OpenNeedOrder = 1;

				if (!groupData.EndsWith("SEQ=1"))
				{
					if (groupData.IndexOf("OCO") > 0)
					{
						oDes.CloseNeedOrders = 2;
					}
					else
					{
						oDes.CloseNeedOrders = 1;
					}
				}

				// An OAO segment ending in SEQ=1 makes oSrc the opening leg; one ending in SEQ=2
				// adds or replaces it among the close legs. Other segments are ignored.
				foreach (string tData in groupId)
				{
					if (tData.StartsWith("OAO") && tData.EndsWith("SEQ=1"))
					{
						oDes.OpenOrder = oSrc;
					}
					else if (tData.StartsWith("OAO") && tData.EndsWith("SEQ=2"))
					{
						if (oDes.CloseOrders == null)
						{
							oDes.CloseOrders = new List<OrderBookObject>();
						}

						RemoveOrder(oDes.CloseOrders, oSrc);
					}
				}
			}

		}



		/// <summary>
		/// Until the group holds as many open and close legs as expected, this only records the leg
		/// and returns. After that, each report re-summarises the entry from its legs: prices,
		/// side, status and CancelIds.
		/// </summary>
		private void HandleStopGainLossOrder2(OrderBookObject oDes, OrderBookObject oSrc)
		{
			#region Version3

			HandleStopGainLossOrder(oDes, oSrc);

			int dwOpenOrderCount = 0;
			int dwCloseOrderCount = 0;

			if (oDes.OpenOrder != null)
			{
				dwOpenOrderCount = 1;
			}

			if (oDes.CloseOrders != null)
			{
				dwCloseOrderCount = oDes.CloseOrders.Count;
			}

			// For example, an OAO group with an OCO close expects 1 open and 2 close legs. After
			// the open leg and one close leg the counts are 1 and 1, so the method returns and
			// keeps waiting.
			if (oDes.OpenNeedOrder != dwOpenOrderCount
				|| oDes.CloseNeedOrders != dwCloseOrderCount)
			{
				return;
			}

			OrderBookObject oSrcOpen = oDes.OpenOrder;
			List<OrderBookObject> oSrcClose = oDes.CloseOrders;
			string strOldOrderId = null;

			oDes.Qty = oSrc.Qty;


			// 必须要有开仓单子
			if (oSrcOpen != null && oSrcOpen.Status == EOrderStatus.Queue)
			{
				// While the opening leg is still queued, the entry shows that leg's price, side,
				// open/close and DealType.
				oDes.LimitedPrice = oSrcOpen.LimitedPrice;
				oDes.DelegatePrice = oSrcOpen.LimitedPrice;
				oDes.OpenClose = oSrcOpen.OpenClose;
				oDes.BuySell = oSrcOpen.BuySell;
				oDes.DealType = oSrcOpen.DealType;
			}

			// A non-canceled close leg with the 1024*512 bit sets the stop-gain fields. Otherwise,
			// one with both bits of 1024*9216 (the 1024*1024 bit plus one more) sets the stop-loss
			// fields. Each completed leg overwrites the fill data, so the last completed leg in
			// list order wins.
			foreach (OrderBookObject oSrcCloseTmp in oSrcClose)
			{
				if (oSrcCloseTmp.Status != EOrderStatus.Canceled
					&& (oSrcCloseTmp.CombinedTypeBit & (1024 * 512)) == (1024 * 512)
					)
				{
					oDes.StopGainPrice = oSrcCloseTmp.LimitedPrice;
					oDes.StopGainOrderNumber = oSrcCloseTmp.OrderNumber;
				}
				else if (oSrcCloseTmp.Status != EOrderStatus.Canceled
					&& (oSrcCloseTmp.CombinedTypeBit & (1024 * 9216)) == (1024 * 9216)
					)
				{
					oDes.StopLossPrice = oSrcCloseTmp.LimitedPrice;
					oDes.StopLossOrderNumber = oSrcCloseTmp.OrderNumber;
				}

				// 已经成交的减仓单 ，要更改成平仓单
				if (oSrcCloseTmp.Status == EOrderStatus.Completed)
				{
					oDes.Price = oSrcCloseTmp.Price;
					oDes.TranscationNumber = oSrcCloseTmp.TranscationNumber;
					oDes.OrderTime = oSrcCloseTmp.OrderTime;
				}
			}

			// Runs once per entry. The filled opening leg is re-keyed as its OrderId plus "O"
			// ("G7" becomes "G7O") and stored as its own entry, while the group entry turns into a
			// close order on the opposite side. OpenOrderProcessed stops later summaries from
			// repeating this.
			if (oSrcOpen != null && oSrcOpen.Status == EOrderStatus.Completed
				&& !oDes.OpenOrderProcessed)
			{
				if(strOldOrderId==null)
				{
					strOldOrderId = oSrcOpen.OrderId + "O";
				}
				
				oSrcOpen.OrderId = strOldOrderId;
				m_dicOrders[strOldOrderId] = oSrcOpen;
	
				oDes.OpenClose = EOpenClose.Close;
				if (oSrcOpen.BuySell == EBuySell.Buy)
				{
					oDes.BuySell = EBuySell.Sell;
				}
				else
				{
					oDes.BuySell = EBuySell.Buy;
				}

				// 只有一个单子，要么是止损，要么是止盈
				if (oSrcClose.Count == 1)
				{
					// With a single close leg, the entry takes that leg's type. The stop-loss test
					// here uses the 1024*1024 bit alone, unlike the loop above.
					foreach (OrderBookObject oSrcTmp in oSrcClose)
					{
						if (oSrcTmp.Status != EOrderStatus.Canceled
							&& (oSrcTmp.CombinedTypeBit & (1024 * 512)) == (1024 * 512)
							)
						{
							oDes.DealType = EDealType.StopGainOrder;
						}
						else if (oSrcTmp.Status != EOrderStatus.Canceled
							&& (oSrcTmp.CombinedTypeBit & (1024 * 1024)) == (1024 * 1024)
							)
						{
							oDes.DealType = EDealType.StopLossOrder;
						}
					}
				}

				oDes.OpenOrderProcessed = true;
			}

			// 状态监控
			if (oDes.CancelIds == null)
			{
				oDes.CancelIds = new List<string>();
			}

			// Cleared and refilled so it lists only legs still queued: the open leg if it is
			// queued, plus every queued close leg.
			oDes.CancelIds.Clear();
			if (oSrcOpen != null && oSrcOpen.Status == EOrderStatus.Queue)
			{
				oDes.CancelIds.Add(oSrcOpen.OrderNumber);
			}

			foreach (OrderBookObject oSrcTmp in oSrcClose)
			{
				if (oSrcTmp.Status == EOrderStatus.Queue)
				{
					oDes.CancelIds.Add(oSrcTmp.OrderNumber);
				}
			}

			if (oSrcOpen != null)
			{
				oDes.Status = oSrcOpen.Status;
			}

			// Once there is no open leg or it has filled, status follows the close legs, of which
			// the expected counts allow one or two. With one leg, the entry takes its status. With
			// two: Queue if either is queued, else Completed if either filled, else Canceled if
			// both are. For example, Canceled plus Completed gives Completed; any other mix keeps
			// the status set above.
			if (oSrcOpen == null || oSrcOpen.Status == EOrderStatus.Completed)
			{
				if (oSrcClose.Count == 1)
				{
					oDes.Status = oSrcClose[0].Status;
				}
				else if (oSrcClose[0].Status == EOrderStatus.Queue
					|| oSrcClose[1].Status == EOrderStatus.Queue)
				{
					oDes.Status = EOrderStatus.Queue;
				}
				else if (oSrcClose[0].Status == EOrderStatus.Completed
					|| oSrcClose[1].Status == EOrderStatus.Completed)
				{
					oDes.Status = EOrderStatus.Completed;
				}
				else if (oSrcClose[0].Status == EOrderStatus.Canceled
					&& oSrcClose[1].Status == EOrderStatus.Canceled)
				{
					oDes.Status = EOrderStatus.Canceled;
				}

			}
			#endregion
		}

		/// <summary>
		/// The key is the OrderId used by AddOrderBook, so a group entry is removed by its group
		/// id, not by a leg's order number. A missing key does nothing.
		/// </summary>
		public void RemoveOrderBook(string orderNumber)
		{
			lock (mLock)
			{
				if (m_dicOrders.ContainsKey(orderNumber))
				{
					m_dicOrders.Remove(orderNumber);
				}
			}
		}

		public void ClearOrderBooks()
		{
			lock (mLock)
			{
				m_dicOrders.Clear();
			}
		}

		/// <summary>
		/// Builds a new list under the lock, but it holds the stored objects themselves, so callers
		/// see later merges into them. Entries with symbol "CNY" appear only under CashInOut, while
		/// LimitOrder and Completed filter the others by status.
		/// </summary>
		public List<OrderBookObject> GetList(SearchType type)
		{
			List<OrderBookObject> lstOrderObject = new List<OrderBookObject>();

			lock (mLock)
			{
				foreach (KeyValuePair<string, OrderBookObject> oKeyValue in m_dicOrders)
				{
					OrderBookObject n = oKeyValue.Value;

					if (type == SearchType.All)
					{
						lstOrderObject.Add(n);
					}
					else if (type == SearchType.CashInOut)
					{
						if (n.StockSymbol == "CNY")
						{
							lstOrderObject.Add(n);
						}
					} 
					else if(type == SearchType.LimitOrder)
					{
						if (n.Status == EOrderStatus.Queue &&
							n.StockSymbol != "CNY")
						{
							lstOrderObject.Add(n);
						}
					}
					else if(type == SearchType.Completed)
					{
						if (n.Status == EOrderStatus.Completed &&
							n.StockSymbol != "CNY")
						{
							lstOrderObject.Add(n);
						}
					}

				}
			}

			return lstOrderObject;
		}



		/// <summary>
		/// 检查是否有挂着的委托单子
		/// </summary>
		public bool CheckLimitOrder(string symbol, EBuySell buySell, EOpenClose openClose, Int32 qty)
		{
			// Passes only if qty fits the position not already tied up by queued orders with the
			// same symbol, side and open/close. A buy is checked against the short position and a
			// sell against the long one. For example, long 10 with queued sells of 6 and a request
			// of 5 gives 10 - 6 = 4, so the check fails.
			int holdQty = 0;
			int queueQty = 0;
			int tradeQty = 0;

			AccountPositionResultObject position = HoldPosition.Instance().GetPosition(symbol);
			if (position == null)
			{
				logger.InfoFormat("CheckLimitOrder: Position is null {0},{1},{2},{3}",
					symbol, buySell, openClose, qty);
				// With no position for the symbol, the check fails.
				return false;
			}

			if (buySell == EBuySell.Buy)
			{
				holdQty = position.ShortPosition;
			}
			else
			{
				holdQty = position.LongPosition;
			}

			lock (mLock)
			{
				foreach (KeyValuePair<string, OrderBookObject> kv in m_dicOrders)
				{
					OrderBookObject o = kv.Value;
					if (o.Status == EOrderStatus.Queue
						&& o.StockSymbol == symbol
						&& o.BuySell == buySell
						&& o.OpenClose == openClose)
					{
						queueQty += o.Qty;
					}
				}
			}

			tradeQty = holdQty - queueQty;		

			logger.InfoFormat("CheckLimitOrder: Check qty: {0},{1},{2},{3}",
					symbol, holdQty, queueQty, qty);

			if (
				qty <= tradeQty			
				)
			{
				logger.Info("CheckLimitOrder: Check Passed");
				return true;
			}
			else
			{
				logger.Info("CheckLimitOrder: Check Failed");
				return false;
			}
		}

		/// <summary>
		/// Returns true at once if the position check passes. Otherwise it collects the matching
		/// queued orders and asks the user in a modal yes/no box. Yes raises OnCancelOrder for each
		/// order and returns true without waiting for the cancels to take effect; No returns false.
		/// </summary>
		private bool CancelLimitOrder(string symbol, EBuySell buySell, EOpenClose openClose, Int32 qty)
		{
			bool result = CheckLimitOrder(symbol, buySell, openClose, qty);
			if(result)
			{
				return true;
			}

			//一种情况是市价平仓，此时有止盈止损单，导致不能平仓
			List<OrderBookObject> lstOrderObject = new List<OrderBookObject>();
			lock (mLock)
			{
				foreach (KeyValuePair<string, OrderBookObject> kv in m_dicOrders)
				{
					OrderBookObject o = kv.Value;
					if (o.Status == EOrderStatus.Queue
						&& o.StockSymbol == symbol
						&& o.BuySell == buySell
						&& o.OpenClose == openClose)
					{
						lstOrderObject.Add(o);
					}
				}
			}

			// The list is built under mLock and the dialog shows after the lock is released, so
			// report handling is not held while the user answers.
			if (MessageBox.Show("是否取消所有止盈止损单并且市价平仓？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				logger.Info("CancelLimitOrder: Cancel queue orders");
				foreach (OrderBookObject o in lstOrderObject)
				{
					if (OnCancelOrder != null)
					{
						OnCancelOrder(o);
					}
				}

				return true;
			}
			else
			{
				logger.Info("CancelLimitOrder: Cancel market order");
				return false;
			}
		}

		public void PlaceMarketOrder(string accoundId, string accountPassword, 
			string sessionKey, string counterParty, 
			string symbol, float marketPrice, int qty, 
			EBuySell buySell,
			EOpenClose openClose, string closeTradeNo, float maxDeltaPrice = (float)0)
		{
			// Only close orders are checked. If the check fails and the user declines to cancel,
			// nothing is sent.
			if (openClose == EOpenClose.Close
				&& !CancelLimitOrder(symbol, buySell, openClose, qty))
			{
				logger.InfoFormat("Cannot place market order: {0},{1},{2},{3}",
					symbol, buySell, openClose, qty);
				return;
			}


			OrderObject o = m_reqController.makeOrder(accoundId, accountPassword, sessionKey, 
				counterParty, symbol, marketPrice, qty, 
				buySell,
				openClose, closeTradeNo, maxDeltaPrice);
			ITSService.Instance().PlaceOrder(o);
		}

		public void PlaceLimitOpenOrder(string accoundId, string accountPassword, string sessionKey,
			string counterParty, string symbol, int qty, float price, EBuySell buySell,
			float stopGainPrice = (float)0, float stopLossPrice = (float)0)
		{
			// The list returned by MakeDependedOrders goes to PlaceOrder in a single call.
			List<OrderObject> l = m_reqController.MakeDependedOrders(accoundId, accountPassword, sessionKey,
				counterParty, symbol, qty, price, buySell, stopGainPrice, stopLossPrice);
			ITSService.Instance().PlaceOrder(l);
		}

		public void PlaceStopGainLossCloseOrder(string accoundId, string accountPassword, string sessionKey,
			string counterParty, string symbol, int qty, float stopGainPrice, float stopLossPrice,
			EBuySell buySell, string closeTradeId)
		{
			List<OrderObject> l = m_reqController.JoinedOrder(accoundId, accountPassword, sessionKey,
				counterParty, symbol, qty, stopGainPrice, stopLossPrice, buySell, closeTradeId);
			ITSService.Instance().PlaceOrder(l);
		}

		public void PlaceCloseReverseOrder(string accoundId, string accountPassword, string sessionKey,
			string counterParty, string symbol, int qty, EBuySell buySell,
			string closeTradeId, float marketPrice = (float)0, float maxDeltaPrice = (float)0)
		{
			List<OrderObject> l = m_reqController.OAOOrder(accoundId, accountPassword, sessionKey,
				counterParty, symbol, qty, buySell, closeTradeId, marketPrice, maxDeltaPrice);
			ITSService.Instance().PlaceOrder(l);
		}

		public void PlaceTraceOrder(string accoundId, string accountPassword, string sessionKey,
			string counterParty, string symbol, EUpDown upDown, int qty, float price, float maxDeltaPrice = (float)0)
		{

			OrderObject o = m_reqController.MakeTraceOrder(accoundId, accountPassword, sessionKey,
				counterParty, symbol, upDown, qty, price, maxDeltaPrice);
			ITSService.Instance().PlaceOrder(o);
		}


		public void CancelOrder(string accoundId, string accountPassword, List<string> cancelIds, 
			string memo = "Default Cancelled")
		{
			// A null or empty list sends nothing. Otherwise one cancel request is sent per order
			// number, from a copy: the ITS thread refills an order's CancelIds as replies arrive.
			if(cancelIds == null || cancelIds.Count == 0)
			{
				return;
			}

			foreach (string oldOrderNumber in cancelIds.ToArray())
			{			
				OrderCancelOrder oOrderCancel = new OrderCancelOrder();
				oOrderCancel.AccountId = accoundId;
				oOrderCancel.AccountPassword = accountPassword;
				oOrderCancel.OrderNumber = oldOrderNumber;
				oOrderCancel.Memo = memo;
				ITSService.Instance().CancelOrder(oOrderCancel);
			}
		}

		/// <summary>
		/// Only sends the request. The stored entry changes only when a report for it later passes
		/// through AddOrderBook.
		/// </summary>
		public void ChangeOrder(string accoundId, string accountPassword, string sessionKey,
			string orderNumber,
			float limitPrice,
			int qty)
		{
			OrderChangeObject oOrderChange = new OrderChangeObject();

			oOrderChange.AccountId = accoundId;
			oOrderChange.AccountPassword = accountPassword;
			oOrderChange.SessionKey = sessionKey;
			oOrderChange.OrderNumber = orderNumber;
			oOrderChange.LimitedPrice = limitPrice;
			oOrderChange.Qty = qty;

			ITSService.Instance().ChangeOrder(oOrderChange);
		}
	}
}
