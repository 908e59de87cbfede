// Stand-in for QuickBooks Desktop and its QBFC16 COM SDK, which can't be had here. The company is a
// qbXML file of CustomerRet, InvoiceRet and CreditMemoRet elements; an empty file name in
// BeginSession means the company open in QuickBooks, here the file named by QB_COMPANY_FILE. Each
// request is answered from that file, with text as QuickBooks gives it for a company kept in the
// Arabic code page: its Windows-1256 bytes read as Windows-1252.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace QBFC16Lib
{
    public class QBSessionManager
    {
        private bool connected;
        private XElement company;

        /// <summary>
        /// Only a flag is set and all three arguments are ignored; QBFC's OpenConnection2 actually
        /// connects to QuickBooks.
        /// </summary>
        public void OpenConnection2(string appID, string appName, ENConnectionType connType) => connected = true;

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            if (!connected)
                throw new InvalidOperationException("The connection to QuickBooks is not open.");
            // openMode is ignored here, and the file is only parsed as XML, not opened in any user
            // mode.
            string file = qbFile == "" ? Environment.GetEnvironmentVariable("QB_COMPANY_FILE") : qbFile;
            company = XElement.Load(file ?? throw new InvalidOperationException("Could not start QuickBooks: no company file is open."));
        }

        /// <summary>
        /// A fixed list in this stub; QBFC gives the qbXML versions that the running QuickBooks
        /// supports.
        /// </summary>
        public string[] QBXMLVersionsForSession => new[] { "14.0", "15.0", "16.0" };

        /// <summary>
        /// country and both version numbers are ignored here, whereas QBFC builds the request for
        /// that country and qbXML version.
        /// </summary>
        public IMsgSetRequest CreateMsgSetRequest(string country, short qbXMLMajorVersion, short qbXMLMinorVersion) => new MsgSetRequest();

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (company == null)
                throw new InvalidOperationException("No QuickBooks session has begun.");
            // OnError is stored but never read, so every query is answered whatever earlier ones
            // returned; under roeStop QBFC does not process the requests after a failing one.
            return new MsgSetResponse(((MsgSetRequest)request).Queries.Select((query, i) => query.Answer(company, i)).ToList());
        }

        public void EndSession() => company = null;

        public void CloseConnection() => connected = false;
    }

    class MsgSetRequest : IMsgSetRequest, IMsgSetRequestAttributes
    {
        public readonly List<Query> Queries = new List<Query>();
        public IMsgSetRequestAttributes Attributes => this;
        public ENRqOnError OnError { get; set; }
        public ICustomerQuery AppendCustomerQueryRq() => Append(new Query("Customer", "ListID", rets => new CustomerRetList(rets)));
        public IInvoiceQuery AppendInvoiceQueryRq() => Append(new Query("Invoice", "RefNumber", rets => new InvoiceRetList(rets)));
        public ICreditMemoQuery AppendCreditMemoQueryRq() => Append(new Query("CreditMemo", "RefNumber", rets => new CreditMemoRetList(rets)));

        private Query Append(Query query)
        {
            Queries.Add(query);
            return query;
        }
    }

    class BSTRList : List<string>, IBSTRList { }

    class Query : ICustomerQuery, IInvoiceQuery, ICreditMemoQuery, IORCustomerListQuery, IORInvoiceQuery, IORTxnQuery, IQBBoolType
    {
        private static readonly Encoding Win1252 = Encoding.GetEncoding(1252), Win1256 = Encoding.GetEncoding(1256);
        private readonly string kind, key;
        private readonly Func<List<QBElement>, IQBBase> detail;
        private readonly BSTRList keys = new BSTRList(), retElements = new BSTRList();
        private bool includeLineItems;

        public Query(string kind, string key, Func<List<QBElement>, IQBBase> detail)
        {
            this.kind = kind;
            this.key = key;
            this.detail = detail;
        }

        public IORCustomerListQuery ORCustomerListQuery => this;
        public IORInvoiceQuery ORInvoiceQuery => this;
        public IORTxnQuery ORTxnQuery => this;
        public IBSTRList ListIDList => keys;
        public IBSTRList RefNumberList => keys;
        public IBSTRList IncludeRetElementList => retElements;
        public IQBBoolType IncludeLineItems => this;
        public void SetValue(bool value) => includeLineItems = value;

        public Response Answer(XElement company, int requestID)
        {
            var rets = company.Elements(kind + "Ret").Where(ret => keys.Count == 0 || keys.Contains((string)ret.Element(key))).Select(Filter).ToList();
            bool found = rets.Count > 0;
            var rs = new XElement(kind + "QueryRs",
                new XAttribute("requestID", requestID),
                new XAttribute("statusCode", found ? 0 : 1),
                new XAttribute("statusSeverity", found ? "Info" : "Warn"),
                new XAttribute("statusMessage", found ? "Status OK" : "A query request did not find a matching object in QuickBooks"),
                rets);
            return new Response(rs, found ? detail(rets.Select(ret => new QBElement(ret)).ToList()) : null);
        }

        private XElement Filter(XElement ret)
        {
            var copy = new XElement(ret.Name, ret.Elements().Where(e =>
                (includeLineItems || !(e.Name.LocalName.EndsWith("LineRet") || e.Name.LocalName.EndsWith("LineGroupRet")))
                && (retElements.Count == 0 || retElements.Contains(e.Name.LocalName))));
            foreach (var text in copy.DescendantNodes().OfType<XText>().ToList())
                text.Value = Win1252.GetString(Win1256.GetBytes(text.Value));
            return copy;
        }
    }

    class Response : IResponse
    {
        public Response(XElement rs, IQBBase detail)
        {
            Xml = rs;
            Detail = detail;
            StatusCode = (int)rs.Attribute("statusCode");
            StatusMessage = (string)rs.Attribute("statusMessage");
        }

        public XElement Xml { get; }
        public IQBBase Detail { get; }
        public int StatusCode { get; }
        public string StatusMessage { get; }
    }

    class MsgSetResponse : IMsgSetResponse, IResponseList
    {
        private readonly List<Response> responses;
        public MsgSetResponse(List<Response> responses) { this.responses = responses; }
        public IResponseList ResponseList => this;
        public int Count => responses.Count;
        public IResponse GetAt(int index) => responses[index];
        public string ToXMLString() => "<?xml version=\"1.0\" ?>\n" + new XElement("QBXML", new XElement("QBXMLMsgsRs", responses.Select(r => r.Xml)));
    }

    class ElementList
    {
        protected readonly List<QBElement> Items;
        public ElementList(List<QBElement> items) { Items = items; }
        public int Count => Items.Count;
    }

    class InvoiceRetList : ElementList, IInvoiceRetList
    {
        public InvoiceRetList(List<QBElement> items) : base(items) { }
        public IInvoiceRet GetAt(int index) => Items[index];
    }

    class CreditMemoRetList : ElementList, ICreditMemoRetList
    {
        public CreditMemoRetList(List<QBElement> items) : base(items) { }
        public ICreditMemoRet GetAt(int index) => Items[index];
    }

    class CustomerRetList : ElementList, ICustomerRetList
    {
        public CustomerRetList(List<QBElement> items) : base(items) { }
        public ICustomerRet GetAt(int index) => Items[index];
    }

    class LineRetList : ElementList, IORInvoiceLineRetList, IORCreditMemoLineRetList
    {
        public LineRetList(List<QBElement> items) : base(items) { }
        IORInvoiceLineRet IORInvoiceLineRetList.GetAt(int index) => Items[index];
        IORCreditMemoLineRet IORCreditMemoLineRetList.GetAt(int index) => Items[index];
    }

    class Value<T> : IQBValue<T>
    {
        private readonly string text;
        private readonly T value;
        public Value(string text, T value) { this.text = text; this.value = value; }
        public T GetValue() => value;
        public string GetAsString() => text;
        /// <summary>
        /// Always true in this stub, since an absent element yields null rather than an unset
        /// value; QBFC's IsSet tells whether the value was given.
        /// </summary>
        public bool IsSet() => true;
    }

    class StringValue : Value<string>, IQBStringType, IQBIDType
    {
        public StringValue(string text) : base(text, text) { }
    }

    class NumberValue : Value<double>, IQBAmountType, IQBPriceType, IQBQuanType
    {
        public NumberValue(string text) : base(text, double.Parse(text, CultureInfo.InvariantCulture)) { }
    }

    class DateValue : Value<DateTime>, IQBDateType, IQBDateTimeType
    {
        public DateValue(string text) : base(text, DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).DateTime) { }
    }

    // One element of a response: a customer, invoice or credit memo, one of its lines, a reference
    // or an address. A member whose element is absent is null.
    class QBElement : IInvoiceRet, ICreditMemoRet, ICustomerRet, IORInvoiceLineRet, IORCreditMemoLineRet,
        IInvoiceLineRet, ICreditMemoLineRet, IORRate, IQBBaseRef, IAddress
    {
        private readonly XElement element;
        public QBElement(XElement element) { this.element = element; }

        private StringValue Text(string name) => element.Element(name) is XElement e ? new StringValue(e.Value) : null;
        private NumberValue Number(string name) => element.Element(name) is XElement e ? new NumberValue(e.Value) : null;
        private DateValue Date(string name) => element.Element(name) is XElement e ? new DateValue(e.Value) : null;
        private QBElement Part(string name) => element.Element(name) is XElement e ? new QBElement(e) : null;
        private LineRetList Lines(string name) => new LineRetList(element.Elements()
            .Where(e => e.Name == name + "Ret" || e.Name == name + "GroupRet").Select(e => new QBElement(e)).ToList());

        public IQBIDType TxnID => Text("TxnID");
        public IQBDateTimeType TimeCreated => Date("TimeCreated");
        public IQBStringType RefNumber => Text("RefNumber");
        public IQBBaseRef CustomerRef => Part("CustomerRef");
        public IQBDateType TxnDate => Date("TxnDate");
        public IQBDateType DueDate => Date("DueDate");
        public IQBDateType ShipDate => Date("ShipDate");
        public IQBStringType PONumber => Text("PONumber");
        public IQBBaseRef TermsRef => Part("TermsRef");
        public IAddress BillAddress => Part("BillAddress");
        public IQBAmountType Subtotal => Number("Subtotal");
        public IQBAmountType SalesTaxTotal => Number("SalesTaxTotal");
        public IQBAmountType AppliedAmount => Number("AppliedAmount");
        public IQBAmountType BalanceRemaining => Number("BalanceRemaining");
        public IQBBaseRef ItemSalesTaxRef => Part("ItemSalesTaxRef");
        public IORInvoiceLineRetList ORInvoiceLineRetList => Lines("InvoiceLine");
        public IORCreditMemoLineRetList ORCreditMemoLineRetList => Lines("CreditMemoLine");
        public IQBStringType AccountNumber => Text("AccountNumber");

        public IInvoiceLineRet InvoiceLineRet => element.Name == "InvoiceLineRet" ? this : null;
        public ICreditMemoLineRet CreditMemoLineRet => element.Name == "CreditMemoLineRet" ? this : null;
        public IQBBaseRef ItemRef => Part("ItemRef");
        public IQBStringType Desc => Text("Desc");
        public IQBQuanType Quantity => Number("Quantity");
        public IORRate ORRate => this;
        public IQBPriceType Rate => Number("Rate");
        public IQBAmountType Amount => Number("Amount");
        public IQBBaseRef SalesTaxCodeRef => Part("SalesTaxCodeRef");

        public IQBIDType ListID => Text("ListID");
        public IQBStringType FullName => Text("FullName");

        public IQBStringType Addr1 => Text("Addr1");
        public IQBStringType Addr2 => Text("Addr2");
        public IQBStringType Addr3 => Text("Addr3");
        public IQBStringType City => Text("City");
        public IQBStringType State => Text("State");
        public IQBStringType PostalCode => Text("PostalCode");
    }
}
