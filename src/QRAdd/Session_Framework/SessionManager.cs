using QBFC16Lib;
using System.Globalization;
using System.Linq;

namespace QRAdd.Session_Framework
{
    /// <summary>
    /// The one connection and session with the company open in QuickBooks. getInstance opens them
    /// when none is open; after closeConnection the next getInstance connects anew.
    /// </summary>
    class SessionManager
    {
        private static SessionManager instance;
        private readonly QBSessionManager qbSessionManager = new QBSessionManager();

        public short QBsdkMajorVersion { get; private set; }

        public static SessionManager getInstance()
        {
            if (instance == null)
            {
                var manager = new SessionManager();
                manager.qbSessionManager.OpenConnection2("", "QR Add", ENConnectionType.ctLocalQBD);
                manager.qbSessionManager.BeginSession("", ENOpenMode.omDontCare);
                manager.QBsdkMajorVersion = manager.qbSessionManager.QBXMLVersionsForSession
                    .Max(version => (short)double.Parse(version, CultureInfo.InvariantCulture));
                instance = manager;
            }
            return instance;
        }

        public IMsgSetRequest getMsgSetRequest()
        {
            return qbSessionManager.CreateMsgSetRequest("US", QBsdkMajorVersion, 0);
        }

        // Every request here is a QBFC request set, whatever the flag says.
        public IMsgSetResponse doRequest(bool isQBFCRequest, ref IMsgSetRequest requestSet)
        {
            return qbSessionManager.DoRequests(requestSet);
        }

        public void endSession()
        {
            qbSessionManager.EndSession();
        }

        public void closeConnection()
        {
            qbSessionManager.CloseConnection();
            instance = null;
        }
    }
}
