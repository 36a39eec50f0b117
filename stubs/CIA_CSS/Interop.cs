/*
 * Stand-in for the host's COM type libraries, shaped as tlbimp shapes them: interfaces, coclass
 * interfaces with their *Class, *_Event interfaces and delegates. Only the members the suite calls.
 * The working bodies are in Session.cs and Context.cs.
 */
using System;
using System.Runtime.InteropServices;

namespace CIA_CSS
{
    public enum EnumCCOWState { ccowDisabled }

    /// <summary>
    /// tlbimp puts ComImport and Guid attributes on the interfaces it imports. This one has
    /// neither, so it is an ordinary .NET interface and the stub objects are reached without COM.
    /// </summary>
    public interface ICSS_SessionEvents
    {
        void EventCallback(string EventType, string EventStub);
        void RPCCallback(int Handle, string Data);
        void RPCCallbackError(int Handle, int ErrorCode, string ErrorText);
    }

    public delegate void ICSS_SessionEvents_EventCallbackEventHandler(string EventType, string EventStub);
    public delegate void ICSS_SessionEvents_RPCCallbackEventHandler(int Handle, string Data);
    public delegate void ICSS_SessionEvents_RPCCallbackErrorEventHandler(int Handle, int ErrorCode, string ErrorText);

    /// <summary>
    /// tlbimp marks an imported event interface with ComEventInterface, which ties its events to
    /// COM connection points. Without that attribute, these are plain .NET events of whatever class
    /// implements the interface.
    /// </summary>
    public interface ICSS_SessionEvents_Event
    {
        event ICSS_SessionEvents_EventCallbackEventHandler EventCallback;
        event ICSS_SessionEvents_RPCCallbackEventHandler RPCCallback;
        event ICSS_SessionEvents_RPCCallbackErrorEventHandler RPCCallbackError;
    }

    public interface ICSS_Session
    {
        object get_Param(string Name);
        void set_Param(string Name, object Value);
        bool Connect(string HostName);
        void Disconnect();
        bool CCOWJoin();
        void CCOWLeave();
        string CallRPCList(string RPCName, object Params);
        string CallRPCText(string RPCName, object Params);
        string CallRPCStr(string RPCName, object Params);
        int CallRPCInt(string RPCName, object Params);
        bool CallRPCBool(string RPCName, object Params);
        DateTime CallRPCDate(string RPCName, object Params);
        int CallRPCAsync(string RPCName, object Params, ICSS_SessionEvents CallBack, bool PlainText);
        void CallRPCAbort(int Handle);
        void RegisterObject(object ObjRef);
        void UnregisterObject(object ObjRef);
        string ReplaceParams(string Source);
        object FindObjectByCLSID(Guid CLSID, object Last);
        object FindObjectByProgID(string ProgID, object Last);
        object FindObjectByIID(Guid IID, object Last);
        object FindServiceByCLSID(Guid CLSID);
        object FindServiceByProgID(string ProgID);
        void EventSubscribe(string EventType, ICSS_SessionEvents CallBack);
        void EventUnsubscribe(string EventType, ICSS_SessionEvents CallBack);
        void EventFireLocal(string EventType, string EventStub);
        void EventFireRemote(string EventType, string EventStub, string Recipients);
        void ContextChangeBegin();
        void ContextChangeEnd();
        bool EventHasSubscribers(string EventType);
        int TraceBegin(string TraceClass, string TraceType);
        void TraceAdd(int Handle, string Value, bool IsHeader = false);
        void TraceEnd(int Handle);
        bool CanDisconnect(bool Survey);
        void UnregisterServices();
        string HostName { get; }
        int HostPort { get; }
        EnumCCOWState CCOWState { get; }
        bool DebugMode { get; set; }
        DateTime HostDateTime { get; }
        string DomainName { get; }
        string HostAddress { get; }
        string SiteName { get; }
        int SessionID { get; }
        bool TraceMode { get; set; }
        string Version { get; }
    }

    /// <summary>
    /// In tlbimp's output the coclass interface carries ComImport, Guid and CoClass attributes.
    /// Here it has none, so it only joins the two interfaces and cannot be created with new.
    /// </summary>
    public interface CSS_Session : ICSS_Session, ICSS_SessionEvents_Event { }

    public interface ICSS_Server
    {
        ICSS_Session Session { get; }
    }

    [ComImport, Guid("6F1A7C52-3D0B-4E8A-9B61-2C4D5E6F7A80"), CoClass(typeof(CSS_ServerClass))]
    public interface CSS_Server : ICSS_Server { }
}

namespace CSS_Patient
{
    public interface ICSS_PatientEvents
    {
        string Pending(bool Silent);
        void Committed();
        void Canceled();
    }

    public interface ICSS_Patient
    {
        int Handle { get; }
        string Name { get; }
        DateTime DOB { get; }
        bool IsInpatient { get; }
        DateTime AdmitDate { get; }
    }
}

namespace CSS_Encounter
{
    [Flags]
    public enum TxOptionFlags { ofNone = 0 }

    public interface ICSS_EncounterEvents
    {
        string Pending(bool Silent);
        void Committed();
        void Canceled();
    }

    public interface ICSS_Encounter
    {
        int Handle { get; set; }
        bool Locked { get; }
        DateTime DateTime { get; }
        int Location { get; }
        string VisitStr { get; }
        bool Prepared { get; }
        int Provider { get; }
        bool Inpatient { get; }
        bool Prepare(TxOptionFlags Flags = TxOptionFlags.ofNone);
    }
}

namespace CSS_User
{
    public interface ICSS_UserEvents
    {
        string Pending(bool Silent);
        void Committed();
        void Canceled();
    }

    public interface ICSS_User
    {
        int Handle { get; }
        string Name { get; }
        string ESig { get; }
        bool HasKey(string Key);
    }
}

namespace CSS_Site
{
    public interface ICSS_SiteEvents
    {
        string Pending(bool Silent);
        void Committed();
        void Canceled();
    }

    public interface ICSS_Site
    {
        int Handle { get; }
        string LongName { get; }
    }
}

namespace CIA_VIM
{
    public interface IVIM
    {
        void BringToFront(object Component);
    }
}
