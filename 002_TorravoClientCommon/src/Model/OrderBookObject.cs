using System;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One order as the client sees it. Instances built by Parse fill only the fields whose tags
    /// are present. OCO and combo fields (DelegatePrice, OpenOrder, CloseOrders, CancelIds and the
    /// like) are never set by Parse and must be filled by the caller.
    /// </summary>
    public class OrderBookObject
    {
        /// <summary>
        /// 종목코드 
        /// </summary>
        public String StockSymbol { get; set; }

        /// <summary>
        /// 지정가 단가 
        /// </summary>
        public float LimitedPrice { get; set; }

        /// <summary>
        /// 가격  
        /// </summary>
        public float Price { get; set; }

        /// <summary>
        /// 수량 
        /// </summary>
        public int Qty { get; set; }

        /// <summary>
        /// 주문상태 
        /// </summary>
        public EOrderStatus Status { get; set; } = EOrderStatus.Unknown;


        /// <summary>
        /// 주문번호 
        /// </summary>
        public String OrderNumber { get; set; }

        /// <summary>
        /// 하위주문번호 
        /// </summary>
        public String SubOrderNumber { get; set; }

        /// <summary>
        /// 체결번호 
        /// 
        /// </summary>
        public String TranscationNumber { get; set; }

        /// <summary>
        /// 계좌번호 
        /// 
        /// </summary>
        public String AccountId { get; set; }

        /// <summary>
        /// 매수/매도 
        ///0 : 매수, 
        ///1 : 매도 
        /// </summary>
        public EBuySell BuySell { get; set; }

        /// <summary>
        /// 포지션 유형 
        ///1 : 신규 
        ///2 : 청산 
        /// </summary>
        public EOpenClose OpenClose { get; set; }

        /// <summary>
        /// 주문 전송 형태 
        ///1 : Limitted Order 
        ///2 : Market Order 
        ///30 : Pre-Market Order 
        ///31 : After Market Order 
        ///4 : Stop Limitted Order 
        ///13 : 일반 Pre-close Order 
        ///1208 : Stop Gain Order 
        ///1207 : Stop Loss Order 
        ///1206 : ES OCO Order 
        /// </summary>
        public int SubmitType { get; set; }

        /// <summary>
        /// 거래소 
        /// NYSE ARCA : “A”,  
        /// AMEX : “A”,  
        /// NASDAQ : “Q”,  
        /// NYSE : “N” 
        /// </summary>
        public String AEAccountId { get; set; }

        /// <summary>
        /// 거래소 명 
        /// </summary>
        public String ExName { get; set; }

        /// <summary>
        /// 관리자메모 
        /// </summary>
        public String Memo { get; set; }

        /// <summary>
        /// 주문시간 
        /// </summary>
        public String OrderTime { get; set; }

        /// <summary>
        /// 체결수량 
        /// </summary>
        public int FillQty { get; set; }

        /// <summary>
        /// 주문에러코드 
        /// 0: No Error. 
        ///1 : Broker connectivity Error 
        ///2 : Lack order info 
        ///3 : Price check fail error 
        ///        empty price 
        ///        zero price  
        ///      negative price  
        ///        sub-penny price 
        ///4 : Quantity check error 
        ///        zero quantity 
        ///        negative quantity  
        ///5 : Symbol error 
        ///6 : Orders limits exceeded 
        ///7 : Advice not found 
        ///8 : Order not found 
        ///9 : Option error 
        ///10 : Account credit violation 
        ///11 : Account closed out date violation 
        ///12 : Order rejected by exchange/ECN 
        ///13 : Order rejected by FXCM 
        ///14 : Position error 
        ///15 : Reached FXCM connectivity Timeout 
        ///100 : Credit Queued 
        ///101 : Margin Queued 
        ///102 : Holiday Queued 
        ///103 : Weekend Queued 
        ///104 : Market Closed Queued 
        ///105 : Hang Queued (Selling out of Range or Buying out of 
        ///Range  
        ///Queued) 
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 계좌잔고 
        /// </summary>
        public float AccountCredit { get; set; }

        /// <summary>
        /// 대기 수량 
        /// </summary>
        public int QueueQty { get; set; }

        /// <summary>
        /// Order From 
        /// ‘FXCM, FOP, PAMM, MutualFund’ 
        /// </summary>
        public String OrderFrom { get; set; }

        /// <summary>
        /// 사용여부유무 
        /// (1:Working, 0: Not Working) 
        /// </summary>
        public int Working { get; set; }

        /// <summary>
        /// 생성시간 
        /// 밀리세컨드까
        /// </summary>
        public String CreationTime { get; set; }

        /// <summary>
        /// ResourceId 
        /// </summary>
        public String ResourceId { get; set; }

        /// <summary>
        /// GroupId 
        /// </summary>
        public String GroupId { get; set; }

        /// <summary>
        /// 주문종류 
        /// 
        /// Bit(비트)    	Description    	15    	14    	13    	12    	11    	10    	9    	8    	7    	6    	5    	4    	3    	2    	1    	0 	
        /// 0	Limit orders only	 	 	 	 	 	 	 	 	 	 	 	 	 	 	X
        ///1	Stop only	 	 	 	 	 	 	 	 	 	 	 	 	 	X	 
        ///2	FXCM stop/limit	 	 	 	 	 	 	 	 	 	 	 	 	X	X	 
        ///3	Market open/close orders only	 	 	 	 	 	 	 	 	 	 	 	X	 	 	 
        ///4	One cancels others (OCO)	 	 	 	 	 	 	 	 	 	 	X	 	 	 	 
        ///5	One triggers other (OTO)	 	 	 	 	 	 	 	 	 	X	 	 	 	 	 
        ///6	One cancels others and one triggers (OTO-OCO)	 	 	 	 	 	 	 	 	 	X	 	X	 	 	 
        /// </summary>
        public int CombinedTypeBit { get; set; }

        /// <summary>
        /// 상태 텍스트 
        /// </summary>
        public String StatusText { get; set; }

        /// <summary>
        /// 변경시간 
        /// 밀리세컨드까UTC시
        /// </summary>
        public String ChangeTime { get; set; }

        /// <summary>
        /// 거래형태 
        /// 
        /// 1-Order, 2-OCO 1, 3-OCO 2, 4-OCO 3 오더에 대해서는 Deal type가 1
        /// </summary>
        public EDealType DealType { get; set; }

        /// <summary>
        /// OCO주문에서 첫번째 오더 가격 
        /// </summary>
        public float DelegatePrice { get; set; }

        /// <summary>
        /// OCO주문에서 두번째 오더 가격 
        /// </summary>
        public float StopGainPrice { get; set; }

        /// <summary>
        /// OCO주문에서 두번째 오더 주문 번호 
        /// </summary>
        public String StopGainOrderNumber { get; set; }

        /// <summary>
        /// OCO주문에서 세번째 오더 가격 
        /// </summary>
        public float StopLossPrice { get; set; }

        /// <summary>
        /// OCO주문에서 세번째 오더 주문 번호 
        /// </summary>
        public String StopLossOrderNumber { get; set; }

        /// <summary>
        /// 시스템에서 관리하는 오더 아이디 
        /// </summary>
        public String OrderId { get; set; }

        /// <summary>
        /// OCO주문에서 그룹 아이디 
        /// </summary>
        public String OCOGroupId { get; set; }

        /// <summary>
        /// 세번째 오더에서 현재가와의 텀 (차이 조건) 
        /// </summary>
        public float MaxDeltaPrice { get; set; }

        /// <summary>
        /// Cancel 할 오더 (LIST 이어야 함) 
        /// </summary>
        public List<String> CancelIds { get; set; }

        /// <summary>
        /// 거래대금 
        /// </summary>
        public double CashAmount { get; set; }

        /// <summary>
        /// 콤보오더인 경우 상위주문 
        /// </summary>
        public OrderBookObject OpenOrder { get; set; } = null;

        /// <summary>
        /// 콤보오더인 경우 하위주문 
        /// </summary>
        public List<OrderBookObject> CloseOrders { get; set; } = null;

        /// <summary>
        /// 콤보오더인 경우 가심사가 필요한 주문 갯수 
        /// </summary>
        public int OpenNeedOrder { get; set; }

        /// <summary>
        /// 콤보오더인 경우 가심사가 필요한 주문 갯수 
        /// </summary>
        public int CloseNeedOrders { get; set; }

        /// <summary>
        /// 콤보오더인 경우 mainorder가 체결되었는지 여부 
        /// </summary>
        public Boolean OpenOrderProcessed { get; set; } = false;

        /// <summary>
        /// external roomcd 
        /// </summary>
        public String Tag1 { get; set; }

        /// <summary>
        /// external userid 
        /// </summary>
        public String Tag2 { get; set; }
        /// <summary>
        /// 메시지를 파싱하여 객체로 리턴하는 메소드 
        /// </summary>
        /// <param name="message">메시지(FIXT)</param>
        /// <returns>파싱결과 객체</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OrderBookObject Parse(String message)
        {
            // Null or empty input returns null instead of an empty object, so callers must
            // null-check the result.
            if (String.IsNullOrEmpty(message))
            {
                return null;
            }

            OrderBookObject orderBookObject = new OrderBookObject();
            // Each field below is keyed by a numeric tag in messageTO.Attributes. A missing key
            // leaves the property at its default: null, 0 or the initializer.
            MessageTO messageTO = MessageParser.Parse(message, 1);


            // The tags are read in an order that has no effect. Each one writes a different
            // property, except tag 3, which writes two.
            if (messageTO.Attributes.ContainsKey(0))
                orderBookObject.StockSymbol = messageTO.Attributes[0];

            if (messageTO.Attributes.ContainsKey(3))
            {
                orderBookObject.LimitedPrice = float.Parse(messageTO.Attributes[3], CultureInfo.InvariantCulture);
                // Tag 3 is read twice, once as float into LimitedPrice and once as double into
                // CashAmount. The double keeps more digits, so the two fields can differ slightly
                // for the same text. Both parses throw on text that is not a number, which aborts
                // the whole Parse.
                orderBookObject.CashAmount = double.Parse(messageTO.Attributes[3], CultureInfo.InvariantCulture);
            }

            // The int.Parse calls (Qty, FillQty, ErrorCode, SubmitType, QueueQty, Working,
            // CombinedTypeBit) throw on empty or non-integer text. They also throw on values
            // outside the int range. None of these throws is caught here.
            if (messageTO.Attributes.ContainsKey(4))
                orderBookObject.Qty = int.Parse(messageTO.Attributes[4]);

            if (messageTO.Attributes.ContainsKey(5))
            {
                int status = int.Parse(messageTO.Attributes[5]);

                // Only 1, 3, 4 and -1 have a mapping. Any other value, including 2, becomes
                // Unknown. If tag 5 is absent, Status keeps its initializer, which is also
                // Unknown, so the two cases cannot be told apart.
                if (status == 1)
                    orderBookObject.Status = EOrderStatus.Queue;
                else if (status == 3)
                    orderBookObject.Status = EOrderStatus.Completed;
                else if (status == 4)
                    orderBookObject.Status = EOrderStatus.Canceled;
                else if (status == -1)
                    orderBookObject.Status = EOrderStatus.Error;
                else
                    orderBookObject.Status = EOrderStatus.Unknown;
            }

            if (messageTO.Attributes.ContainsKey(6))
                orderBookObject.OrderNumber = messageTO.Attributes[6];

            if (messageTO.Attributes.ContainsKey(7))
                orderBookObject.SubOrderNumber = messageTO.Attributes[7];

            if (messageTO.Attributes.ContainsKey(8))
                orderBookObject.TranscationNumber = messageTO.Attributes[8];

            if (messageTO.Attributes.ContainsKey(10))
                orderBookObject.AccountId = messageTO.Attributes[10];
        

            if (messageTO.Attributes.ContainsKey(11))
            {
                int bs = int.Parse(messageTO.Attributes[11]);

                // Values other than 0 and 1 leave BuySell at the enum's default value rather than
                // marking it unknown. This cannot be distinguished from a message that had no tag
                // 11.
                if (bs == 0)
                    orderBookObject.BuySell = EBuySell.Buy;
                else if (bs == 1)
                    orderBookObject.BuySell = EBuySell.Sell;
            }

            if (messageTO.Attributes.ContainsKey(12))
            {
                int openClose = int.Parse(messageTO.Attributes[12]);

                // Values other than 1 and 2 leave OpenClose at its default value, the same as when
                // tag 12 is missing.
                if (openClose == 1)
                    orderBookObject.OpenClose = EOpenClose.Open;
                else if (openClose == 2)
                    orderBookObject.OpenClose = EOpenClose.Close;
            }

            if (messageTO.Attributes.ContainsKey(13))
                orderBookObject.AEAccountId = messageTO.Attributes[13];

            if (messageTO.Attributes.ContainsKey(20))
                orderBookObject.ExName = messageTO.Attributes[20];

            if (messageTO.Attributes.ContainsKey(74))
                orderBookObject.Memo = messageTO.Attributes[74];

            // OrderTime and CreationTime (tag 501) are kept as raw strings. Any ordering or
            // arithmetic on them needs a parse by the caller.
            if (messageTO.Attributes.ContainsKey(33))
                orderBookObject.OrderTime = messageTO.Attributes[33];

            if (messageTO.Attributes.ContainsKey(34))
                orderBookObject.FillQty = int.Parse(messageTO.Attributes[34]);

            // The value is stored as-is. Codes of 100 and above mean the order was queued rather
            // than rejected, so a nonzero ErrorCode alone does not mean failure.
            if (messageTO.Attributes.ContainsKey(39))
                orderBookObject.ErrorCode = int.Parse(messageTO.Attributes[39]);

            if (messageTO.Attributes.ContainsKey(40))
                orderBookObject.SubmitType = int.Parse(messageTO.Attributes[40]);

            // Price comes from tag 42, separately from LimitedPrice (tag 3). An order can carry
            // both.
            if (messageTO.Attributes.ContainsKey(42))
                orderBookObject.Price = float.Parse(messageTO.Attributes[42], CultureInfo.InvariantCulture);

            if (messageTO.Attributes.ContainsKey(70))
                orderBookObject.AccountCredit = float.Parse(messageTO.Attributes[70], CultureInfo.InvariantCulture);

            if (messageTO.Attributes.ContainsKey(122))
                orderBookObject.QueueQty = int.Parse(messageTO.Attributes[122]);

            if (messageTO.Attributes.ContainsKey(400))
                orderBookObject.OrderFrom = messageTO.Attributes[400];

            if (messageTO.Attributes.ContainsKey(401))
                orderBookObject.Working = int.Parse(messageTO.Attributes[401]);

            if (messageTO.Attributes.ContainsKey(501))
                orderBookObject.CreationTime = messageTO.Attributes[501];

            if (messageTO.Attributes.ContainsKey(502))
                orderBookObject.ResourceId = messageTO.Attributes[502];

            if (messageTO.Attributes.ContainsKey(440))
                orderBookObject.GroupId = messageTO.Attributes[440];

            // This is kept as the raw bit mask. For example, 48 has bits 4 and 5 set, which is the
            // OTO-OCO row of the table.
            if (messageTO.Attributes.ContainsKey(490))
                orderBookObject.CombinedTypeBit = int.Parse(messageTO.Attributes[490]);

            if (messageTO.Attributes.ContainsKey(187))
                orderBookObject.StatusText = messageTO.Attributes[187];

            // ChangeTime is preset to an empty string so it is never null after Parse, even
            // without tag 1119. Every other string field stays null when its tag is missing, so
            // only ChangeTime can be compared without a null check.
            orderBookObject.ChangeTime = "";
            // The text is copied unparsed. The format is whatever the server sends, so no time
            // conversion happens here.
            if (messageTO.Attributes.ContainsKey(1119))
                orderBookObject.ChangeTime = messageTO.Attributes[1119];

            return orderBookObject;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderBookObject Clone()
        {
            // MemberwiseClone is a shallow copy. OpenOrder, CloseOrders and CancelIds are shared
            // references, so adding to the copy's CloseOrders or CancelIds also changes the
            // source. Strings and value fields are independent.
            return (OrderBookObject)this.MemberwiseClone();
        }

    }
}
