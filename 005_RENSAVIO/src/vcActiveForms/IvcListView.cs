/*
 * Extends the captioned and base form interfaces with list setup, layout, status, refresh-flag and
 * callback members.
 */
namespace vcActiveForms
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid fixes the interface identifier that COM clients bind to, so changing it makes this
    /// a different interface to them.
    /// </summary>
    [Guid("D7E0DAF9-D93F-444f-B56E-0192C5A767B2")]
    public interface IvcListView : IvcCaptionedForm, IvcBaseForm
    {
        #region Methods
        void AdjustView();
        void AsyncAbort();
        void EventCallback(string EventType, string EventStub);
        int GetList();
        void RPCCallback(int Handle, string Data);
        void RPCCallbackError(int Handle, int ErrorCode, string ErrorText);
        void Setup(string mainTitle, string helpFileName, string[] headers, int sortBy);
        void Status(string text);
        #endregion

        #region Properties
        /// <summary>
        /// AlternateColor is exposed as a plain int rather than a Color.
        /// </summary>
        int AlternateColor { get; set; }
        bool DataNeedsUpdate { get; set; }
        bool DeferUpdate { get; set; }
        string FormLayout { get; set; }
        TXOrientation Orientation { get; set; }
        #endregion
    }
}
