using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;

using Torravo.Client.Common.Base;
using Torravo.Client.Common.Data;
using Torravo.Client.Common.DBTable;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Security;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Common.View;
using Torravo.Client.Trader.Data;
using Torravo.Client.Trader.Handler.MsgHdl;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.ChangePassword;
using Torravo.Client.Trader.Views.Compliance;
using Torravo.Client.Trader.Views.DealCancel;
using Torravo.Client.Trader.Views.DealPrompt;
using Torravo.Client.Trader.Views.Help;
using Torravo.Client.Trader.Views.Login;
using Torravo.Client.Trader.Views.Setting;
using Torravo.Client.Trader.Views.UserControls;
using log4net;
using Microsoft.Win32;
using Torravo.Client.Common.Resources;
using Torravo.Client.Trader;
using Torravo.Client.Trader.Views.Home;
using Torravo.Client.Trader.Views.UserControls.OrderView;
using Torravo.Client.Trader.Views.UserControls.PriceView;
using Torravo.Client.Trader.Views.UserControls.QuotationView;
using Torravo.Client.Trader.Views.UserControls.QuotationView.CandleStaticView;
using Torravo.Client.Trader.Views.UserControls.QuotationView.QuotationPlanView;
using Torravo.Client.Trader.Views.UserControls.SimulateView;
using Torravo.Client.Trader.Views.Warning;
using Torravo.Client.Trader.Views.DepositWithdrawal;
using Color=System.Drawing.Color;

namespace Torravo.Client.Trader.Views.Home
{
	public partial class HomeUI : Window, IComponentConnector, IStyleConnector
	{
		/// <summary>
		/// Handles a lost server connection. An ITS auth failure only restarts SSM. A connect
		/// failure asks the user once whether to retry. Any other reason shows the lost-connection
		/// dialog and reconnects DDS and ITS if they are not already at status 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLostConnection(LostConnectionObject lostConnection)
		{
			LostConnectionObject retryConnection;
			bool authLockTaken, retryLockTaken;
			
			jjlXRkxxW4.Info("LostConnection: " + lostConnection.Server + "," + lostConnection.LostReason);
			// An ITS auth failure does not go through the dialog or the DDS/ITS reconnect below;
			// it only triggers one SSM reconnect and returns.
			if (lostConnection.Server == "ITS" && lostConnection.LostReason == LostConnectionObject.Reason.AuthFailed)
			{
				authLockTaken = false; 
				try {
					Monitor.Enter(JZMXwNG9Hr, ref authLockTaken);
					// Status 3 marks a reconnect already started, so repeated auth failures start
					// SSM at most once until something resets the status.
					if (AppInfo.Instance().ConnectionStatusSSM != 3)
					{
						jjlXRkxxW4.Info("LostConnection: Reconnect to SSM");
						AppInfo.Instance().ConnectionStatusSSM = 3;
						ReconnectHelper.Instance().ReconnectSSM();
					}
				} finally {
					if (authLockTaken) {
						Monitor.Exit(JZMXwNG9Hr);
					}
				}

                return; 
			}
			
			// Only the first connect failure shows the retry prompt. The flag is set here and
			// never cleared in this method, so later connect failures return at once.
			if (lostConnection.LostReason == LostConnectionObject.Reason.ConnectFailed)
			{
				retryLockTaken = false;
				try {
					// The lock is held while the modal MessageBox is open, so other
					// lost-connection callbacks on other threads block until the user answers.
					Monitor.Enter(JZMXwNG9Hr, ref retryLockTaken);
					if (ivoXPOPF04)
					{
						return; 
					}
					else
					{
						ivoXPOPF04 = true;
						if (System.Windows.MessageBox.Show("无法连接到网络，是否继续重试", "系统提示", MessageBoxButton.YesNo) ==
						    MessageBoxResult.No)
						{
							RUVyIHHZp7();
							// Choosing No ends the process after running the shutdown step;
							// nothing after this point runs.
							Environment.Exit(0);
							return;
						}
						else
						{
							// Setting both statuses to 1 before the two recursive calls makes each
							// call pass its "!= 3" check and actually reconnect.
							AppInfo.Instance().ConnectionStatusDDS = 1;
							AppInfo.Instance().ConnectionStatusITS = 1;
							// NotCalled skips both the auth and connect-failure branches, so each
							// recursive call goes straight to the dialog and reconnect path.
							// Monitor is reentrant on the same thread, so the nested Enter on the
							// same lock does not deadlock.
							retryConnection = new LostConnectionObject();
							retryConnection.LostReason = LostConnectionObject.Reason.NotCalled;
							retryConnection.Server = "ITS";
							OnLostConnection(retryConnection);
							// The same object is reused; the first call has already returned by
							// this point, so changing Server does not affect it.
							retryConnection.Server = "DDS";
							OnLostConnection(retryConnection);
						}
					}
				} finally {
					if (retryLockTaken) {
						Monitor.Exit(JZMXwNG9Hr);
					}
				}
			}

			// While the flag is false, a heartbeat loss is only logged and causes no reconnect or
			// dialog.
			if (!Pu3XZmoY09 && lostConnection.LostReason == LostConnectionObject.Reason.HeartbeatLost)
			{
				jjlXRkxxW4.Info("LostConnection: Cannot Trade, Ingore Heartbeat Lost");
				return; 
			}

			// The dialog must be shown on the UI thread. Clearing the ITS status flag makes the
			// window wait for a fresh status message after reconnecting.
			Dispatcher.Invoke(new Action(() =>
			{
				_LostConnectionUI.CenterParent();
				_LostConnectionUI.Show();
				if (lostConnection.Server == "ITS") received_ITS_status_message = false; 
			}));
			
			retryLockTaken = false; 
			try {
				Monitor.Enter(JZMXwNG9Hr, ref retryLockTaken);
				Connector.CheckReconnectTimes();
				// Each server is reconnected only when its status is not 3. Status is then forced
				// to 3 no matter which branch ran, so a second lost event during the reconnect
				// does not start another one.
				if (AppInfo.Instance().ConnectionStatusDDS != 3)
				{
					jjlXRkxxW4.Info("LostConnection: Reconnecting DDS server");
					// These flags and the heartbeat stop reset per-session state before the
					// reconnect, so stale state is not used when the new session starts.
					UNRXTZeyFk = false;
					O5KyrvwOpJ();
					ReconnectHelper.Instance().ReconnectDDS();
				}

				AppInfo.Instance().ConnectionStatusDDS = 3;
				if (AppInfo.Instance().ConnectionStatusITS != 3)
				{
					jjlXRkxxW4.Info("LostConnection: Reconnecting ITS server");
					SuoX5DTIqB = false;
					NM5Xube24i = false;
					ITSService.Instance().StopHeartbeat();
					ReconnectHelper.Instance().ReconnectITS();
				}

				AppInfo.Instance().ConnectionStatusITS = 3;
			} finally {
				if (retryLockTaken) {
					Monitor.Exit(JZMXwNG9Hr);
				}
			}
		}

        
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnErrorResult(ErrorResultObject errorResult)
		{
			// Error text is written to the status bar on the UI thread as "message[code]".
			Dispatcher.Invoke(new Action(() =>
			                  {
				string message = errorResult.Message + "[" + errorResult.ErrorCode + "]";
				_UIStatusBar.updateMessage2(message);
			}));
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IgnoreErrorResult(ErrorResultObject errorResult)
		{
		}

		/// <summary>
		/// Rejects account info whose AccountId differs from the trimmed login name. Otherwise it
		/// sets CounterParty: the company code for ROLE.SYNTHETICMEM and the broker id for every
		/// other role.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountBasic(AccountBasicResultObject accountBasicResult)
		{
			if (accountBasicResult == null)
			{
				return;
			}

			// The status bar is updated before the ownership check, so a mismatched account is
			// still displayed.
			Dispatcher.Invoke(new Action(() =>
			                  {
				string message = accountBasicResult.AccountId + "/" + accountBasicResult.CompanyCode;
				_UIStatusBar.updateMessage3(message);
			}));
			
			if (accountBasicResult.AccountId != AppInfo.Instance().Login.Username.Trim())
			{
				jjlXRkxxW4.Error("AccountBasicResult doesn't belong this user:" + accountBasicResult.AccountId + "," +
				                AppInfo.Instance().Login.Username);
			}
			else
			{
				if (accountBasicResult.PMERole == "ROLE.SYNTHETICMEM")
				{
					AppInfo.Instance().CounterParty = accountBasicResult.CompanyCode;
				}
				else
				{
					AppInfo.Instance().CounterParty = accountBasicResult.BrokerId;
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnnouncement(SubAnnouncementResultObject announcement)
		{
			// Only announcements addressed to the "***" subscriber are shown as pop-ups.
			if (announcement.Subscriber == "***")
			{

				PopupUIHelper.Instance().AddMessage("公告： " + announcement.Announcement);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountCapital(AccountCaptialResultObject accountCaptialResult)
		{
			// The delegate is always null at this point, so it is built on every call.
			System.Action updateCapital = null;
			
			// The alert manager receives the result even when it is null; only the UI update below
			// is skipped for null.
			AlertManage.Instance().AddAccountCaptial(accountCaptialResult);
			if (accountCaptialResult != null)
			{
				System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
				if (updateCapital == null)
				{
					updateCapital = delegate
					    {
						// Some labels and sources look swapped (Balance shows CanUseBalance,
						// Available shows Balance), so check the control before changing these
						// pairs.
						this.pc_CapitalDetailControl.Balance =
							accountCaptialResult.CanUseBalance.FormatToPrice();
						this.pc_CapitalDetailControl.Available =
							accountCaptialResult.Balance.FormatToPrice();
						this.pc_CapitalDetailControl.CurrentMarget =
							accountCaptialResult.CurrentMarket.FormatToPrice();
						this.pc_CapitalDetailControl.HoldingProfits =
							accountCaptialResult.HoldingProfitss.FormatToPrice();
						this.pc_CapitalDetailControl.PreMargin =
							accountCaptialResult.MM.FormatToPrice();
						this.pc_CapitalDetailControl.StockValue =
							accountCaptialResult.StockValue.FormatToPrice();
						this.pc_CapitalDetailControl.FloatLoss =
							accountCaptialResult.FloatLoss.FormatToPrice();
						this.pc_CapitalDetailControl.Risk =
							accountCaptialResult.RiskRate.FormatToPrice();
						this.pc_CapitalDetailControl.Type = oRVlDxHPS(accountCaptialResult.AccountType);
						this.pc_CapitalDetailControl.RiskControlCreditRatio =
							accountCaptialResult.RiskControlCreditRatio.FormatToPrice();
						this.pc_CapitalDetailControl.ProfitTakingCreditRatio =
							accountCaptialResult.ProfitTakingCreditRatio.FormatToPrice();
						// Status bar format is "user/±floatLoss/canUse/balance". A positive
						// FloatLoss shows with "-" and zero or negative shows "+|value|"; for
						// example FloatLoss = -12.5 shows "+12.5".
						this._UIStatusBar.updateMessage4(AppInfo.Instance().Login.Username + "/" +
						                                 ((accountCaptialResult.FloatLoss > 0)
						                                 	? ("-" + accountCaptialResult.FloatLoss.GetCurrencyPrice())
						                                 	: ("+" + Math.Abs(accountCaptialResult.FloatLoss).GetCurrencyPrice())) +
						                                 "/" +
						                                 accountCaptialResult.CanUseBalance.GetCurrencyPrice() + "/" +
						                                 accountCaptialResult.Balance.GetCurrencyPrice());
					};
				}

				dispatcher.Invoke(updateCapital);
			}

			// Capital data counts as initial-data slot 0.
			OnInitialDataArrived(0);
		}

		/// <summary>
		/// Marks one of two initial-data slots as arrived. When both have arrived, the one-time
		/// flag is set and the other object is not null, it runs the UI setup step once, turns on
		/// order pop-ups and clears the flag so it never runs again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnInitialDataArrived(int index)
		{
			int arrivedCount;
			int i;
			Bs8X6DCR3Z[index] = true;
			
			if (m9AXl3oN7l != null)
			{
				arrivedCount = 0;
				// Only indexes 0 and 1 are counted, so index must be 0 or 1.
				for (i = 0; i < 2; i++)
				{
					if (Bs8X6DCR3Z[i])
					{
						arrivedCount++;
					}
				}
				 
				if (arrivedCount == 2 && V7UXim8Pus)
				{
					this.Dispatcher.Invoke(new Action(fISaYk6Cgy));
					SuoX5DTIqB = true;
					V7UXim8Pus = false;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BindPositionList()
		{
			dg_Position.ItemsSource = FLjXknUFBq;
		}

		/// <summary>
		/// Merges fresh position data into the bound list by Product: rows with TotalHoldings &gt;
		/// 0 are added or updated in place, and rows with zero holdings are removed. It is skipped
		/// while the flag is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshPositions()
		{
			if (!tsrX799kKn)
			{
				AccountPositionResultObjectVO positionVO = new AccountPositionResultObjectVO();
				List<AccountPositionResultObject> accountPositionList = HoldPosition.Instance().GetList();
				
				if (accountPositionList == null)
				{
					return;
				}
				
				List<AccountPositionResultObjectVO> lstResult = positionVO.DataProcess(accountPositionList);
				bool lockTaken = false;
				try
				{
					List<AccountPositionResultObjectVO> oldResult;
					Monitor.Enter(t2JXb4LtfR, ref lockTaken);
					
					oldResult = (from it in FLjXknUFBq
					             select it).ToList();
					
					// If the new list is shorter, the grid is cleared and the merge starts from an
					// empty list. Note that this new list is not the bound collection.
					if (oldResult.Count > lstResult.Count)
					{
						dg_Position.Dispatcher.Invoke(new Action(tp0a8biyqr));
						oldResult = new List<AccountPositionResultObjectVO>();
					}
					
					foreach (AccountPositionResultObjectVO position in lstResult)
					{
						AccountPositionResultObjectVO item = position;
						// Each item is marshalled to the UI thread separately while the lock is
						// held, so the UI thread must never take this lock or it will deadlock.
						dg_Position.Dispatcher.Invoke(new Action(() =>
						                              {
							                              if (item.TotalHoldings > 0)
							                              {
								                              // Updating existing objects in place keeps the
								                              // grid's row and selection instead of replacing the
								                              // row.
								                              var existing = oldResult.Find(p => p.Product == item.Product);
								                              if (existing == null)
								                              {
									                              oldResult.Add(item);
								                              }
								                              else
								                              {
									                              existing.AvgPrice = item.AvgPrice;
									                              existing.DayHoldings = item.DayHoldings;
									                              existing.Direction = item.Direction;
									                              existing.FloatLoss = item.FloatLoss;
									                              existing.HistoryHoldings = item.HistoryHoldings;
									                              existing.LastPrice = item.LastPrice;
									                              existing.NotDelivery = item.NotDelivery;
									                              existing.TotalHoldings = item.TotalHoldings;
									                              existing.HaveDelivery = item.HaveDelivery;
									                              existing.FormatDate = item.FormatDate;
								                              }
							                              }
							                              else
							                              {
								                              var existing = oldResult.Find(p => p.Product == item.Product);
								                              if (existing != null)
								                              {
									                              oldResult.Remove(existing);
								                              }
							                              }
						                              }));
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(t2JXb4LtfR);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountPosition(AccountPositionResultObject position)
		{
			if (position != null)
			{
				HoldPosition.Instance().AddPosition(position);
				RefreshPositions();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PositionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (dg_Position.SelectedItem == null)
			{
				return;
			}
			
			// Selecting a position prefills an opposite order: a long ("买入") selects Sell, a short
			// ("卖出") selects Buy, and the count is set to the full holding.
			AccountPositionResultObjectVO accountPositionResultObjectVO = dg_Position.SelectedItem as AccountPositionResultObjectVO;
			if (accountPositionResultObjectVO != null)
			{
				Ld8aXRV0Jg();
				pc_Products.SelectedValue = accountPositionResultObjectVO.Product;
				pc_BuyRadionBtn.IsEnabled = true;
				pc_SellRadionBtn.IsEnabled = true;
				if (accountPositionResultObjectVO.Direction != null)
				{
					switch (accountPositionResultObjectVO.Direction)
					{
					case "买入":
						pc_SellRadionBtn.IsChecked = true;
						break;
					case "卖出":
						pc_BuyRadionBtn.IsChecked = true;
						break;
					}
				}

				pc_Count.Number = accountPositionResultObjectVO.TotalHoldings.ToString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BindHoldingList()
		{
			dg_Holding.ItemsSource = Hn2XHBXr9r;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshHoldingPrices()
		{
			// Updates prices only on holdings already in the bound list; new groups are not added
			// here. The log call reads list.Count before the null check, so a null result throws
			// there.
			List<HoldDetailGroupObject> lstResult = HoldDetail.Instance().GetGroupList();
			HoldDetailGroupObjectVO holdDetailGroupObjectVO = new HoldDetailGroupObjectVO();
			List<HoldDetailGroupObjectVO> list = holdDetailGroupObjectVO.DataProcess(lstResult);
			
			jjlXRkxxW4.DebugFormat("HoldReFreshPrice: HoldDetailCount:{0},HoldDetailVO:{1}", lstResult.Count, list.Count);
			if (list != null)
			{
				foreach (HoldDetailGroupObjectVO holdDetailGroupObjectVO2 in list)
				{
					HoldDetailGroupObjectVO item = holdDetailGroupObjectVO2;
					System.Windows.Threading.Dispatcher dispatcher = dg_Holding.Dispatcher;
					dispatcher.Invoke(new Action(() =>
					      {
						      // A holding group is identified by Product + BuySell + StrikePrice;
						      // all three must match.
						      HoldDetailGroupObjectVO holdDetailGroupObjectVO3 =
							      Hn2XHBXr9r.FirstOrDefault((HoldDetailGroupObjectVO it) => (it.Product == item.Product && it.BuySell == item.BuySell && it.StrikePrice == item.StrikePrice));
						      if (holdDetailGroupObjectVO3 != null)
						      {
							      holdDetailGroupObjectVO3.Update(item);
						      }
					      }));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshHoldingBind()
		{
			// Runs only when the flag is set, which is the opposite of RefreshPositions, so only
			// one of the two grids is refreshed per mode.
			if (tsrX799kKn)
			{
				List<HoldDetailGroupObject> lstResult = HoldDetail.Instance().GetGroupList();
				HoldDetailGroupObjectVO holdDetailGroupObjectVO = new HoldDetailGroupObjectVO();
				List<HoldDetailGroupObjectVO> list = holdDetailGroupObjectVO.DataProcess(lstResult);
				
				jjlXRkxxW4.InfoFormat("HoldRefreshBind: HoldDetailCount:{0},HoldDetailVO:{1}", lstResult.Count, list.Count);
				if (list != null)
				{
					jcOay0VkJG();
					foreach (HoldDetailGroupObjectVO holdDetailGroupObjectVO2 in list)
					{
						HoldDetailGroupObjectVO item = holdDetailGroupObjectVO2;
						System.Windows.Threading.Dispatcher dispatcher = dg_Holding.Dispatcher;
						dispatcher.Invoke(new Action(() =>
						      {
							      HoldDetailGroupObjectVO holdDetailGroupObjectVO3 =
								      (from it in dg_Holding.ItemsSource.Cast<HoldDetailGroupObjectVO>()
								       where (it.Product == item.Product && it.BuySell == item.BuySell && it.StrikePrice == item.StrikePrice)
								       select it).FirstOrDefault<HoldDetailGroupObjectVO>();
							      if (holdDetailGroupObjectVO3 != null)
							      {
								      holdDetailGroupObjectVO3.Update(item);
							      }
						      }));
					}
				}
			}
		}

		/// <summary>
		/// A holding is empty when HoldQty &lt;= 0 or AvgPrice parses to 0. A value that fails to
		/// parse is also treated as 0, so it counts as empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsEmptyHolding(HoldDetailGroupObjectVO holding)
		{
			float avgPrice = 0f;
			try
			{
				avgPrice = float.Parse(holding.AvgPrice.ToString());
			}
			catch
			{
			}
			bool result = holding.HoldQty <= 0 || avgPrice == 0f;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HoldingList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (dg_Holding.SelectedItem == null)
			{
				return;
			}
			
			HoldDetailGroupObjectVO holdDetailGroupObjectVO = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;
			if (holdDetailGroupObjectVO != null)
			{
				Ld8aXRV0Jg();
				pc_Products.SelectedValue = holdDetailGroupObjectVO.Product;
				pc_BuyRadionBtn.IsEnabled = true;
				pc_SellRadionBtn.IsEnabled = true;
				if (holdDetailGroupObjectVO.BuySell != null)
				{
					switch (holdDetailGroupObjectVO.BuySell)
					{
						case "买入":
							pc_SellRadionBtn.IsChecked = true;
							break;
						case "卖出":
							pc_BuyRadionBtn.IsChecked = true;
							break;
					}
				}

				// MaxNumber stops the order count from going above the held quantity.
				pc_Count.MaxNumber = holdDetailGroupObjectVO.HoldQty;
				pc_Count.Number = holdDetailGroupObjectVO.HoldQty.ToString();
				pc_Count.IsEnabled = true;
				pc_Count.ToolTip = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOrderBook(OrderBookObject orderBook)
		{
			if (orderBook == null)
			{
				return;
			}
			
			// The dedup key joins the number, status and change time without a separator, so the
			// same order is processed again only when its status or change time changes.
			string id = orderBook.OrderNumber + orderBook.Status + orderBook.ChangeTime; 
			if (VDBXrD4W9w.Contains(id))
			{
				jjlXRkxxW4.Info("Processed before:" +id);
				return;
			}

			VDBXrD4W9w.Add(id);
			bool lockTaken = false;
			try {
				Monitor.Enter(ipXXx1TdPL, ref lockTaken);
				LfvXK5fZAO.Enqueue(orderBook);
				// While the flag is set, updates only wait in the queue. The next call made with
				// the flag cleared drains everything in arrival order under the lock.
				if (!rtUXnGobkY)
				{
					while (LfvXK5fZAO.Count > 0)
					{
						ProcessOrderBook(LfvXK5fZAO.Dequeue());
					}
				}
			} finally {
				if (lockTaken)
				{
					Monitor.Exit(ipXXx1TdPL);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessOrderBook(OrderBookObject orderBook)
		{
			OrderBooks.Instance().AddOrderBook(orderBook);
			HoldDetail.Instance().AddOrderBook(orderBook);
			RefreshOrderBookLists();
			RefreshHoldingBind();
			
			// Pop-ups are suppressed until both initial-data slots have arrived, so the snapshot
			// orders replayed at login do not raise notices.
			if (SuoX5DTIqB)
			{
				string tipDetailInfo = BuildOrderTip(orderBook);
				if (!string.IsNullOrEmpty(tipDetailInfo))
				{
					System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
					dispatcher.Invoke(new Action(() => PopupUIHelper.Instance().AddMessage(tipDetailInfo)));
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private string BuildOrderTip(OrderBookObject orderBook)
		{
			string product = orderBook.StockSymbol;
			float limitedPrice = orderBook.LimitedPrice;
			float price = orderBook.Price;
			int qty = orderBook.Qty;
			string orderNumber = orderBook.OrderNumber;
			string tradeNumber = orderBook.TranscationNumber;
			EBuySell buySellType = orderBook.BuySell;
			EOpenClose openCloseType = orderBook.OpenClose;
			string submitTime = orderBook.CreationTime;
			EDealType dealTypeValue = orderBook.DealType;
			float stopGainPrice = orderBook.StopGainPrice;
			float stopLossPrice = orderBook.StopLossPrice;
			string buySell = string.Empty;
			switch (buySellType)
			{
				case EBuySell.B:
					buySell = "买入";
					break;
				case EBuySell.S:
					buySell = "卖出";
					break;
			}
			
			string openClose = string.Empty;
			switch (openCloseType)
			{
				case EOpenClose.O:
					openClose = "建仓";
					break;
				case EOpenClose.C:
					openClose = "平仓";
					break;
			}
			
			string dealType = string.Empty;
			switch (dealTypeValue)
			{
				case EDealType.Limit:
					dealType = "限价单";
					break;
				case EDealType.Market:
					dealType = "市价单";
					break;
				case EDealType.PBG:
					dealType = "止盈/止损单";
					break;
				case EDealType.PG:
					dealType = "止盈单";
					break;
				case EDealType.PL:
					dealType = "止损单";
					break;
				case EDealType.PW:
					dealType = "破位单";
					break;
			}

			// Each cancel and each accept notice is shown at most once per OrderId. Accepted
			// orders with StatusText "change" (edits) raise no notice.
			if (orderBook.Status == EOrderStatus.Cancelled && !hsUXhxSniJ.Contains(orderBook.OrderId))
			{
				hsUXhxSniJ.Add(orderBook.OrderId);
				
				string result = string.Format("订单取消：{0} {1}{2}{3}手", product, openClose, buySell, qty);
				return result;
			}
			else if (orderBook.Status == EOrderStatus.Inputted)
			{
				// CNY orders are deposit/withdrawal: Sell means deposit (入金) and Buy means
				// withdrawal (出金). The accept notice uses LimitedPrice and the success notice uses
				// Price as the amount, with 0 decimals.
				if (orderBook.StockSymbol == "CNY")
				{
					string str2 = null;
					if(orderBook.BuySell == EBuySell.S)
					{
						str2 = string.Format("接受委托：入金{0}元", orderBook.LimitedPrice.FormatToPrice(0));
					}
					else
					{
						str2 = string.Format("接受委托：出金{0}元",  orderBook.LimitedPrice.FormatToPrice(0));
					}

					return str2;
				}
				else if (!ahiXdBgCUi.Contains(orderBook.OrderId) &&
				         orderBook.StatusText != "change")
				{
					ahiXdBgCUi.Add(orderBook.OrderId);
					
					string result = string.Format("接受委托：{0}{1}{2}{3}手", product, openClose, buySell, qty);
					return result;
				}
			}
			else if (orderBook.Status == EOrderStatus.Confirmed)
			{
				if (orderBook.StockSymbol == "CNY")
				{
					string str2 = null;
					if(orderBook.BuySell == EBuySell.S)
					{
						str2 = string.Format("出入金成功：入金{0}元", orderBook.Price.FormatToPrice(0));
					}
					else
					{
						str2 = string.Format("出入金成功：出金{0}元",  orderBook.Price.FormatToPrice(0));
					}

					return str2;
				}
				else
				{
					// The placeholders are reordered, so the text reads product, open/close, side,
					// qty, then price.
					return string.Format("交易成功：{0} {3}{4}{2}手 成交价格：{1}", product, price, qty, openClose, buySell);
				}
			}

			// Other statuses, or repeat cancels and accepts, return null, which means no pop-up.
			return null;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshOrderBookLists()
		{
			OrderBooksResultObjectVO orderBooksResultObjectVO = new OrderBooksResultObjectVO();

			// The shared field is overwritten three times in a row, so after this call it holds
			// the CPDetail list.
			a7DXpZoY62 = OrderBooks.Instance().GetList(OrderBooks.SearchType.EntrustTrade);
			var entrustResult = orderBooksResultObjectVO.DataProcess(a7DXpZoY62);
			dg_EntrustTrading.Dispatcher.Invoke(new Action(() => Hn2Xwua56O(entrustResult)));
			
			a7DXpZoY62 = OrderBooks.Instance().GetList(OrderBooks.SearchType.ClinchBargain);
			var clinchResult = orderBooksResultObjectVO.DataProcess(a7DXpZoY62);
			dg_ClinchDetail.Dispatcher.Invoke(new Action(() => YqABdAx8Hs(clinchResult)));
			
			a7DXpZoY62 = OrderBooks.Instance().GetList(OrderBooks.SearchType.CPDetail);
			var cashResult = orderBooksResultObjectVO.DataProcess(a7DXpZoY62);
			dg_CashDetail.Dispatcher.Invoke(new Action(() => wKmC32bA5H(cashResult)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditOrderButton_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null || button.DataContext == null)
			{
				return;
			}
			
			OrderBooksResultObjectVO orderBook = button.DataContext as OrderBooksResultObjectVO;
			if (orderBook == null)
			{
				return;
			}
			
			new UpdOrderUI{OrderBook = orderBook}.Show();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelOrderButton_Click(object sender, RoutedEventArgs e)
		{
			jjlXRkxxW4.Info("Manual Cancel Order");
			Button button = sender as Button;
			if (button == null || button.DataContext == null)
			{
				return;
			}
			
			OrderBooksResultObjectVO orderBook = button.DataContext as OrderBooksResultObjectVO;
			if (orderBook == null)
			{
				return;
			}
			
			CancelOrder(orderBook.DelegateNumber, orderBook.CancelIds, "Manual Cancelled");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelOrder(string delegateNumber, List<string> cancelIds, string reason)
		{
			string username = AppInfo.Instance().Login.Username;
			string password = AppInfo.Instance().Login.Password;
			// The cancel is sent with the stored login credentials. The lists are refreshed right
			// after from local data, which may not yet reflect the server's reply.
			OrderBooks.Instance().CancelOrder(username, password, cancelIds, reason);
			RefreshOrderBookLists();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSubPriceList()
		{
			QuotationList.ItemsSource = _listSubPriceResult;
		}
	}
}
