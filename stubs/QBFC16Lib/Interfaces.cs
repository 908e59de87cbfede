// Stand-in for the QBFC16 COM SDK of QuickBooks Desktop, which can't be had here: the interfaces of
// QBFC16Lib with only the members that the program calls. GUIDs and DispIds are left out.
using System;

namespace QBFC16Lib
{
    /// <summary>
    /// Each enum here names only the one member the program uses; QBFC's also has others, such as
    /// roeStop and roeRollback for OnError and omSingleUser and omMultiUser for the open mode.
    /// </summary>
    public enum ENConnectionType { ctLocalQBD }
    public enum ENOpenMode { omDontCare }
    public enum ENRqOnError { roeContinue }

    public interface IQBBase { }
    public interface IQBValue<T> : IQBBase { T GetValue(); string GetAsString(); bool IsSet(); }
    public interface IQBStringType : IQBValue<string> { }
    public interface IQBIDType : IQBValue<string> { }
    public interface IQBAmountType : IQBValue<double> { }
    public interface IQBPriceType : IQBValue<double> { }
    public interface IQBQuanType : IQBValue<double> { }
    public interface IQBDateType : IQBValue<DateTime> { }
    public interface IQBDateTimeType : IQBValue<DateTime> { }
    public interface IQBBoolType : IQBBase { void SetValue(bool value); }
    public interface IBSTRList : IQBBase { void Add(string value); }
    public interface IORTxnDateRangeFilter : IQBBase { }
    public interface IORDateRangeFilter : IQBBase { }

    public interface IQBBaseRef : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType FullName { get; }
    }

    public interface IAddress : IQBBase
    {
        IQBStringType Addr1 { get; }
        IQBStringType Addr2 { get; }
        IQBStringType Addr3 { get; }
        IQBStringType City { get; }
        IQBStringType State { get; }
        IQBStringType PostalCode { get; }
    }

    public interface IORRate : IQBBase { IQBPriceType Rate { get; } }

    public interface IInvoiceLineRet : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IORRate ORRate { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface ICreditMemoLineRet : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IORRate ORRate { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface IORInvoiceLineRet : IQBBase { IInvoiceLineRet InvoiceLineRet { get; } }
    public interface IORCreditMemoLineRet : IQBBase { ICreditMemoLineRet CreditMemoLineRet { get; } }

    public interface IORInvoiceLineRetList : IQBBase
    {
        int Count { get; }
        IORInvoiceLineRet GetAt(int index);
    }

    public interface IORCreditMemoLineRetList : IQBBase
    {
        int Count { get; }
        IORCreditMemoLineRet GetAt(int index);
    }

    public interface IInvoiceRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBDateTimeType TimeCreated { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef CustomerRef { get; }
        IQBDateType TxnDate { get; }
        IQBDateType DueDate { get; }
        IQBDateType ShipDate { get; }
        IQBStringType PONumber { get; }
        IQBBaseRef TermsRef { get; }
        IAddress BillAddress { get; }
        IQBAmountType Subtotal { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType AppliedAmount { get; }
        IQBAmountType BalanceRemaining { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IORInvoiceLineRetList ORInvoiceLineRetList { get; }
    }

    public interface ICreditMemoRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef CustomerRef { get; }
        IQBDateType TxnDate { get; }
        IQBDateType DueDate { get; }
        IQBStringType PONumber { get; }
        IQBBaseRef TermsRef { get; }
        IQBAmountType Subtotal { get; }
        IQBAmountType SalesTaxTotal { get; }
        IORCreditMemoLineRetList ORCreditMemoLineRetList { get; }
    }

    public interface ICustomerRet : IQBBase { IQBStringType AccountNumber { get; } }

    public interface IInvoiceRetList : IQBBase
    {
        int Count { get; }
        IInvoiceRet GetAt(int index);
    }

    public interface ICreditMemoRetList : IQBBase
    {
        int Count { get; }
        ICreditMemoRet GetAt(int index);
    }

    public interface ICustomerRetList : IQBBase
    {
        int Count { get; }
        ICustomerRet GetAt(int index);
    }

    public interface IResponse : IQBBase
    {
        IQBBase Detail { get; }
        int StatusCode { get; }
        string StatusMessage { get; }
    }

    public interface IResponseList : IQBBase
    {
        int Count { get; }
        IResponse GetAt(int index);
    }

    public interface IMsgSetResponse : IQBBase
    {
        IResponseList ResponseList { get; }
        string ToXMLString();
    }

    public interface IMsgSetRequestAttributes : IQBBase { ENRqOnError OnError { get; set; } }
    public interface IORCustomerListQuery : IQBBase { IBSTRList ListIDList { get; } }
    public interface IORInvoiceQuery : IQBBase { IBSTRList RefNumberList { get; } }
    public interface IORTxnQuery : IQBBase { IBSTRList RefNumberList { get; } }

    public interface ICustomerQuery : IQBBase
    {
        IORCustomerListQuery ORCustomerListQuery { get; }
        IBSTRList IncludeRetElementList { get; }
    }

    public interface IInvoiceQuery : IQBBase
    {
        IORInvoiceQuery ORInvoiceQuery { get; }
        IQBBoolType IncludeLineItems { get; }
    }

    public interface ICreditMemoQuery : IQBBase
    {
        IORTxnQuery ORTxnQuery { get; }
        IQBBoolType IncludeLineItems { get; }
    }

    public interface IMsgSetRequest : IQBBase
    {
        IMsgSetRequestAttributes Attributes { get; }
        ICustomerQuery AppendCustomerQueryRq();
        IInvoiceQuery AppendInvoiceQueryRq();
        ICreditMemoQuery AppendCreditMemoQueryRq();
    }
}
