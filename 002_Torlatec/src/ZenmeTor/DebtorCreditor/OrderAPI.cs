using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.DebtorCreditor
{
    public class OrderAPI : BaseAPI
    {
        public OrderAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        public OrderAPI(BaseAPI api) : base(api) { }

        public static Guid JoinTwoOrdersGuid { get { return new Guid( 1655923597, 7388, 20226, 147, 92, 125, 39, 248, 179, 43, 198); } }
        
         /// <summary>
        /// Joins two orders together, replacing all references to the first one to the new order
        /// </summary>
        /// <param name="ToBeDeleted">The order that will be merged and deleted!</param>
        /// <param name="JoinInto">The order that the above order will be merged into</param>
        public Task<ErrorCodes> JoinTwoOrders(DCOrder ToBeDeleted, DCOrder JoinInto)
        {
            CheckCompany(ToBeDeleted); 
            CheckCompany(JoinInto);
            // Both orders must be the same kind, for example two sales orders, because only one
            // type is sent with the request.
            if (ToBeDeleted.__DCType() != JoinInto.__DCType())
                throw new TorlatecException("Arguments are not of same type.");

            var cw = InitCall(JoinTwoOrdersGuid);
            cw.writeNum(ToBeDeleted.RowId);
            cw.writeNum(JoinInto.RowId);
            cw.write(JoinInto.__DCType());

            var Result = CallErrorCode(cw);
            if (hasEventHandler)
                callEvent(Result, new object[] { ToBeDeleted, JoinInto });

            return Result;
        }

        public Task<ErrorCodes> MoveOrderLine(DCOrderLine Line, DCOrder ToOrder)
        {
            CheckCompany(ToOrder);
            CheckCompany(Line);
            var dcType = ToOrder.__DCType();
            // The line and the target order must be the same order type. The line's current order
            // is sent first so the server knows where to move it from.
            if (dcType != Line.__DCType()) 
                throw new TorlatecException("Arguments are not of same type.");

            var cw = InitCall(new Guid(633675354, 16455, 19772, 180, 21, 15, 29, 113, 13, 64, 228));
            cw.writeNum(Line.OrderRowId);
            cw.writeNum(ToOrder.RowId);
            cw.writeNum(Line.RowId);
            cw.write(dcType);

            var Result = CallErrorCode(cw);
            if (hasEventHandler)
                callEvent(Result, new object[] { Line, ToOrder });

            return Result;
        }

        public Task<ErrorCodes> RecalcOrderPrices(IEnumerable<DCOrder> Orders)
        {
            var cw = InitCall(new Guid(1039512794, 30835, 19665, 131, 230, 223, 170, 253, 81, 181, 163));
            bool first = true;
            foreach(var Order in Orders)
            {
                CheckCompany(Order);
                if (first)
                {
                    first = false;
                    // The order type is written once, taken from the first order, so every order
                    // in the list is expected to share that type. An empty list sends only the end
                    // marker, with no type.
                    cw.write(Order.__DCType());
                }
                cw.writeNum(Order.RowId);
            }
            // A zero byte ends the list of row ids. The server reads row ids until it reaches this
            // byte.
            cw.writeByte0(); // end of orders
            var Result = CallErrorCode(cw);
            if (hasEventHandler)
                callEvent(Result, new object[] { Orders });

            return Result;
        }

        public static Guid ConvertOfferGuid { get { return new Guid(-777981921, -27508, 17225, 159, 2, 6, 115, 44, 61, 167, 76); } }

        /// <summary>
        /// Converts an Offer into an Order
        /// </summary>
        /// <param name="Offer">The offer to be converted</param>
        /// <param name="KeepOffer">If true, the offer will be preserved, else it will be deleted</param> 
        public Task<ErrorCodes> ConvertOfferToOrder(DCOrder Offer, bool KeepOffer = false)
        {
            CheckCompany(Offer);
            if (Offer.__DCType() != (byte)DCOrderType.Offer)
                throw new TorlatecException("Argument is not an offer.");

            var cw = InitCall(ConvertOfferGuid);
            cw.writeNum(Offer.RowId);
            cw.write(KeepOffer);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            // The task returned to the caller always completes with an ErrorCodes value and never
            // faults. A transport failure is reported as ErrorCodes.Exception and is also stored
            // in _LastError.
            CallLong(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var Result = result.Result;
                    // CallLong packs two results into one long: the upper 32 bits carry the
                    // created order's number, the lower bits carry the error code. For example,
                    // 0x0000002A_00000000 sets _RelatedOrder to 42 and yields error code 0.
                    int upperInt = (int)(Result >> 32);
                    // A zero upper half means no order was created, and then _RelatedOrder on the
                    // offer is left unchanged.
                    if (upperInt != 0)
                        Offer._RelatedOrder = upperInt;
                    // Only the low 16 bits are kept as the error code, so any value the server
                    // puts in bits 16 to 31 is dropped.
                    tcs.TrySetResult((ErrorCodes)(int)(Result & 0xffff));
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Offer });

            return tcs.Task;
        }
        
        /// <summary>
        /// Copies an invoice onto an order. Copies lines and subscriptions. If order RowId = 0 a new order will be created and copy of lines and subscription planned for, and order will be set rowid
        /// </summary>
        /// <param name="Invoice">The invoice to copy from</param>
        /// <param name="Order">The Order to copy into <br/> This will be set to the new order if a new order was created</param>
        /// <param name="Account">The account number of the new order</param>
        /// <param name="CopyDeliveryAddress">If true, The delivery address stored on order will be copied from Invoice to New invoice</param>
        /// <param name="RecalculatePrices">If true, prices of order will be calculated, and not copied from invoice</param>
        public Task<ErrorCodes> CreateOrderFromInvoice(DCInvoice Invoice, DCOrder Order, string Account, bool InvertSign, bool CopyDeliveryAddress = false, bool RecalculatePrices = true)
        {
            CheckCompany(Invoice);
            var cw = InitCall(new Guid(2029802408, 24284, 17414, 185, 51, 215, 232, 116, 10, 112, 226));
            cw.writeNum(Invoice.RowId);
            cw.write(Invoice.__DCType());
            // Only a flag is sent telling the server whether the target is an offer. On success,
            // the returned record is streamed into Order, filling its RowId when a new order was
            // created.
            cw.write(Order.__DCType() == (byte)DCOrderType.Offer);
            // The delivery-address and price options are inverted bits. The flag is set when the
            // caller does not want the address copied, or does not want prices recalculated.
            int options = (InvertSign ? (int)CreditOrderOption.InvertSign : 0) | (CopyDeliveryAddress ? 0 : (int)CreditOrderOption.NotDeliveryAddress) |
                (RecalculatePrices ? 0 : (int)CreditOrderOption.CopyPricesFromInvoice);
            cw.write((byte)options);
            cw.write(Account);
            cw.write(Invoice._DCAccount); // OrderAccount is not used, but do not want an extra call just to get it.
            Streaming.writeSmallDate(Invoice._Date, cw);
            Streaming.writeSmallDate(Order._DeliveryDate, cw);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if(result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(Order);
                        sm.Release();
                        // A null payload means the call failed. In that case the error recorded by
                        // unpack in _LastError is returned.
                        err = Torlatec.Common.ErrorCodes.Succes;
                    }
                    else 
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Invoice, Order, Account, InvertSign, CopyDeliveryAddress, RecalculatePrices });

            return tcs.Task;
        }

        /// <summary>
        /// Copies an order onto another type of order. Copies lines and subscriptions. If ToOrder.RowId = 0 then a new Order will be created. copy of lines has then been done, and RowId is set.
        /// </summary>
        /// <param name="FromOrder">Copy order lines from this order</param>
        /// <param name="ToOrder">copy order lines to this order <br/> If ToOrder.RowId = 0 then a new order will be created. copy of lines has then been done, and ToOrder.RowId is set.</param>
        /// <param name="Account">The account number of the new order</param>
        /// <param name="CopyAttachments">If true, attachments are copied from FromOrder to ToOrder</param>
        /// <param name="MarkLinesToEachOther">If set to false, the copied lines are Not marked to each other</param>
        /// <param name="CopyDeliveryAddress">If true, The delivery address stored on order will be copied from FromOrder to ToOrder</param>
        /// <param name="RecalculatePrices">If true, prices of order will be calculated, and not copied from FromOrder</param>
        /// <param name="OrderPerPurchaseAccount">Creates one order per purchase account, only has effect when converting offer to order</param>
        public Task<ErrorCodes> CreateOrderFromOrder(DCOrder FromOrder, DCOrder ToOrder, string Account, bool InvertSign, bool CopyAttachments, bool MarkLinesToEachOther, bool CopyDeliveryAddress, bool RecalculatePrices, bool OrderPerPurchaseAccount)
        {
            // This overload fixes OnlyItemsWithSupplier to false.
            return CreateOrderFromOrder(FromOrder, ToOrder, Account, InvertSign, CopyAttachments, MarkLinesToEachOther, CopyDeliveryAddress, RecalculatePrices, OrderPerPurchaseAccount, false);
        }

        /// <summary>
        /// Copies an order onto another type of order. Copies lines and subscriptions. If ToOrder.RowId = 0 then a new Order will be created. copy of lines has then been done, and RowId is set.
        /// </summary>
        /// <param name="FromOrder">Copy order lines from this order</param>
        /// <param name="ToOrder">copy order lines to this order <br/> If ToOrder.RowId = 0 then a new order will be created. copy of lines has then been done, and ToOrder.RowId is set.</param>
        /// <param name="Account">The account number of the new order</param>
        /// <param name="CopyAttachments">If true, attachments are copied from FromOrder to ToOrder</param>
        /// <param name="MarkLinesToEachOther">If set to false, the copied lines are Not marked to each other</param>
        /// <param name="CopyDeliveryAddress">If true, The delivery address stored on order will be copied from FromOrder to ToOrder</param>
        /// <param name="RecalculatePrices">If true, prices of order will be calculated, and not copied from FromOrder</param>
        /// <param name="OrderPerPurchaseAccount">Creates one order per purchase account, only has effect when converting offer to order</param>
        /// <param name="OnlyItemsWithSupplier">Only items with supplier set, will be copied over. Converting offer 2 order</param>
        public Task<ErrorCodes> CreateOrderFromOrder(DCOrder FromOrder, DCOrder ToOrder, string Account, bool InvertSign, bool CopyAttachments, bool MarkLinesToEachOther = true, bool CopyDeliveryAddress = false, bool RecalculatePrices = true, bool OrderPerPurchaseAccount = false, bool OnlyItemsWithSupplier = false)
        {
            CheckCompany(FromOrder);
            var cw = InitCall(new Guid(1761366950, 24284, 17414, 185, 51, 215, 232, 116, 10, 112, 209));
            cw.writeNum(FromOrder.RowId);
            cw.write(FromOrder.__DCType());
            cw.write(ToOrder.__DCType());
            cw.write(InvertSign);
            cw.write(Account);
            cw.write(CopyAttachments);
            // All options have to fit in one byte, because the value is cast to byte before it is
            // written.
            int options = (MarkLinesToEachOther ? (int)CreditOrderOption.MarkLinesToEachOther : 0) |
                (CopyDeliveryAddress ? 0 : (int)CreditOrderOption.NotDeliveryAddress) | (RecalculatePrices ? 0 : (int)CreditOrderOption.CopyPricesFromInvoice) |
                (OrderPerPurchaseAccount ? (int)CreditOrderOption.OrderPerPurchaseAccount : 0) | (OnlyItemsWithSupplier ? (int)CreditOrderOption.OnlyItemsWithSupplier : 0);
            cw.write((byte)options);
            Streaming.writeSmallDate(ToOrder._DeliveryDate, cw);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(ToOrder);
                        sm.Release();
                        err = Torlatec.Common.ErrorCodes.Succes;
                        // When the server reports a related order, the source order's
                        // _RelatedOrder is set to the new order's number, so the two stay linked
                        // locally.
                        if (ToOrder._RelatedOrder != 0)
                            FromOrder._RelatedOrder = ToOrder._OrderNumber;
                    }
                    else
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { FromOrder, ToOrder, Account, InvertSign, CopyAttachments, MarkLinesToEachOther, CopyDeliveryAddress, RecalculatePrices, OrderPerPurchaseAccount });

            return tcs.Task;
        }

        /// <summary>
        /// Creates an order from a voucher
        /// </summary>
        /// <param name="voucher">The voucher to create an order from</param>
        public Task<ErrorCodes> CreateOrderFromDocument(Document voucher, DCOrder Order)
        {
            CheckCompany(voucher);
            var cw = InitCall(new Guid("730b2395-8e91-40ae-a8ec-8fa21b3c55a7"));
            cw.writeNum(voucher.RowId);
            cw.write(Order.__DCType() == (byte)DCOrderType.Offer);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(Order);
                        sm.Release();
                        err = Torlatec.Common.ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Order });

            return tcs.Task;
        }

        public Task<ErrorCodes> GetMarkedInvTrans(DCOrderLine OrderLine, InvTrans OutputTrans)
        {
            CheckCompany(OrderLine);
            var cw = InitCall(GetMarkedInvTransGuid);
            Streaming.writeString(OrderLine._Item, cw);
            // A zero byte takes the place of the date and the is-invtrans flag. The lookup is then
            // keyed by the line's cost reference, not by a transaction date and line number.
            cw.writeByte0(); // null date
            cw.writeNum(OrderLine._CostRefTrans);
            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(OutputTrans);
                        sm.Release();
                        err = Torlatec.Common.ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { OrderLine, OutputTrans });

            return tcs.Task;
        }

        public static Guid GetMarkedInvTransGuid { get { return new Guid(1103671463, 3952, 18004, 142, 130, 192, 70, 254, 92, 194, 138); } }
        
        public Task<ErrorCodes> GetMarkedInvTrans(InvTrans InputTrans, InvTrans OutputTrans)
        {
            CheckCompany(InputTrans);
            var cw = InitCall(GetMarkedInvTransGuid);
            Streaming.writeString(InputTrans._Item, cw);
            // true tells the server that the key is a stock movement, given by its date and line
            // number.
            cw.write(true); // is invtrans
            Streaming.writeSmallDate(InputTrans._Date, cw);
            cw.writeNum(InputTrans._LineNumber);
            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(OutputTrans);
                        sm.Release();
                        err = Torlatec.Common.ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { InputTrans, OutputTrans });

            return tcs.Task;
        }

        public Task<ErrorCodes> GetMarkedOrderLine(ProductionOrder Order, DCOrderLine OrderLineMarked)
        {
            CheckCompany(Order);
            // A production order is looked up as an Order-type line, using the production item and
            // its order reference line.
            return GetMarkedOrderLine(Order._ProdItem, (byte)DCOrderType.Order, Order._OrderRefLine, OrderLineMarked);
        }


        public Task<ErrorCodes> GetMarkedOrderLine(DCOrderLine OrderLine, DCOrderLine OrderLineMarked)
        {
            CheckCompany(OrderLine);
            return GetMarkedOrderLine(OrderLine._Item, OrderLine.__DCType(), OrderLine._OrderRefLine, OrderLineMarked);
        }

        Task<ErrorCodes> GetMarkedOrderLine(string item, byte DCType, long orderRefLine, DCOrderLine OrderLineMarked)
        {
            var cw = InitCall(new Guid(1320924096, 5412, 19650, 169, 24, 41, 10, 183, 78, 74, 220));
            Streaming.writeString(item, cw);
            cw.write(DCType);
            cw.writeNum(orderRefLine);
            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cw).ContinueWith(result =>
            {
                if (result.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var data = unpack(result.Result);
                    ErrorCodes err;
                    if (data != null)
                    {
                        var sm = StreamingManagerReuse.Create(CompanyId, 0, data);
                        sm.ToObject(OrderLineMarked);
                        sm.Release();
                        err = Torlatec.Common.ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;
                    tcs.TrySetResult(err);
                }
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { item, DCType, orderRefLine, OrderLineMarked });

            return tcs.Task;
        }

        public Task<ErrorCodes> MarkedOrderLineAgainstOrderLine(DCOrderLine OrderLine1, DCOrderLine OrderLine2)
        {
            CheckCompany(OrderLine1);
            if (OrderLine2 != null)
            {
                CheckCompany(OrderLine2);
                if (OrderLine2._Item != OrderLine1._Item)
                    throw new TorlatecException("Order lines does not have same item number");
                if (OrderLine2.__DCType() == OrderLine1.__DCType())
                    throw new TorlatecException("Order lines cannot have same type");
            }

            var cw = InitCall(new Guid(759942700, 4240, 16947, 172, 30, 49, 78, 181, 213, 205, 56));
            double cost = 0;

            Streaming.writeString(OrderLine1._Item, cw);
            cw.write(OrderLine1.__DCType());

            cw.writeNum(OrderLine1.OrderRowId);
            cw.writeNum(OrderLine1.RowId);

            if (OrderLine2 != null)
            {
                // A price is sent only when the partner line is an Order. For any other type, a
                // single zero byte takes the place of the money field.
                if (OrderLine2.__DCType() == (byte)DCOrderType.Order)
                {
                    cost = OrderLine2._Price;
                    // Money is sent scaled by 1000. For example, a price of 12.5 is written as
                    // 12500.
                    StreamingManager.writeMoney(cost * 1000, cw);
                }
                else
                    cw.writeByte0();

                cw.writeByte0();
                StreamingManager.writeNum(OrderLine2.OrderRowId, cw);
                StreamingManager.writeNum(OrderLine2.RowId, cw);
                cw.write((byte)OrderLine1._Currency);
                cw.write((byte)OrderLine2._Currency);
            }
            else
            {
                // The request layout has a fixed size. Without a partner line, 8 empty bytes stand
                // in for the price, reference and currency fields the server still reads.
                cw.FillEmpty(8);
            }

            var tcs = new TaskCompletionSource<ErrorCodes>();
            CallLong(cw).ContinueWith(result =>
            {
                ErrorCodes err;
                if (result.IsFaulted)
                {
                    err = _LastError = ErrorCodes.Exception;
                }
                else
                {
                    var res = result.Result;
                    // A result above int.MaxValue is the new reference to the marked line and
                    // means success. A result at or below it is an error code, where 0 is Succes.
                    if (res > int.MaxValue)
                    {
                        err = ErrorCodes.Succes;
                        OrderLine1._OrderRefLine = res;
                        // The cost from OrderLine2 is copied into OrderLine1._CostPrice only when
                        // the partner line has no currency. When OrderLine2 is null, cost stays 0,
                        // so OrderLine2 is never dereferenced here.
                        if (cost != 0 && OrderLine2._Currency == Currencies.XXX)
                            OrderLine1._CostPrice = cost;
                    }
                    else
                    {
                        err = (ErrorCodes)(int)res;
                        // The clearing path: a zero result with no partner line means the mark was
                        // removed, so the local reference is reset as well.
                        if (res == 0 && OrderLine2 == null)
                            OrderLine1._OrderRefLine = 0;
                    }
                }
                tcs.TrySetResult(err);
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { OrderLine1, OrderLine2 });

            return tcs.Task;
        }

        public Task<ErrorCodes> MarkedOrderLineAgainstInvTrans(DCOrderLine OrderLine1, InvTrans Trans)
        {
            CheckCompany(OrderLine1);
            if (Trans != null)
            {
                CheckCompany(Trans);
                if (Trans._Item != OrderLine1._Item)
                    throw new TorlatecException("Order lines does not have same item number");
            }

            // This uses the same server call as MarkedOrderLineAgainstOrderLine. The two requests
            // differ only in the fields that follow the row ids.
            var cw = InitCall(new Guid(759942700, 4240, 16947, 172, 30, 49, 78, 181, 213, 205, 56));
            double cost = 0;

            Streaming.writeString(OrderLine1._Item, cw);
            cw.write(OrderLine1.__DCType());

            cw.writeNum(OrderLine1.OrderRowId);
            cw.writeNum(OrderLine1.RowId);

            if (Trans != null)
            {
                // A cost is computed and sent only when marking an invoice line. For other line
                // types, a single zero byte is written instead.
                if (OrderLine1.__DCType() == (byte)DCOrderType.Invoice)
                {
                    if (Trans._Qty != 0 && Trans._CostValueCent != 0)
                        cost = Math.Abs(Trans._CostValueCent / (Trans._Qty * 100));
                    else
                        cost = Trans._Price;
                    StreamingManager.writeMoney(cost * 1000, cw);
                }
                else
                    cw.writeByte0();

                Streaming.writeSmallDate(Trans._Date, cw);
                StreamingManager.writeNum(Trans._LineNumber, cw);
                cw.write((byte)OrderLine1._Currency);
                cw.writeByte0();
            }
            else
            {
                // Without a transaction, 8 empty bytes keep the request the same size as when one
                // is given.
                cw.FillEmpty(8);
            }

            var tcs = new TaskCompletionSource<ErrorCodes>();
            CallLong(cw).ContinueWith(result =>
            {
                ErrorCodes err;
                if (result.IsFaulted)
                {
                    err = _LastError = ErrorCodes.Exception;
                }
                else
                {
                    var res = result.Result;
                    // A result above int.MaxValue is the new stock-movement reference and means
                    // success. A smaller result is an error code.
                    if (res > int.MaxValue)
                    {
                        err = ErrorCodes.Succes;
                        OrderLine1._CostRefTrans = res;
                        if (cost != 0)
                            OrderLine1._CostPrice = cost;
                    }
                    else
                    {
                        err = (ErrorCodes)(int)res;
                        // A zero result with Trans null means the mark was removed, so the local
                        // cost reference is cleared.
                        if (res == 0 && Trans == null)
                            OrderLine1._CostRefTrans = 0;
                    }
                }
                tcs.TrySetResult(err);
            });

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { OrderLine1, Trans });

            return tcs.Task;
        }

        public Task<ErrorCodes> Approve(DCOrder Order)
        {
            CheckCompany(Order);
            var cw = InitCall(new Guid(1115033185, 26952, 18469, 173, 191, 120, 133, 66, 64, 186, 145));
            cw.writeNum(Order.RowId);
            cw.write(Order.__DCType());

            var Result = CallErrorCode(cw);

            // The local approval fields are set only after the server reports Succes, and they are
            // set in UTC. A failed or faulted call leaves them unchanged.
            Result.ContinueWith(a =>
            {
                if (a.Result == ErrorCodes.Succes)
                {
                    Order._ApprovedDate = DateTime.UtcNow;
                    Order._Approved = true;
                }
            });
            if (hasEventHandler)
                callEvent(Result, new object[] { Order });

            return Result;
        }
    }
}
