/*
 * User pane contract that inherits the list-view, captioned-form and base-form members and
 * restates the callback, list and orientation members.
 */
namespace vcActiveForms
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("8D5252D3-5D77-48b0-9772-70FB68D62310")]
    public interface IvcUserPane : IvcListView, IvcCaptionedForm, IvcBaseForm
    {
        #region Methods
        /// <summary>
        /// A single public method with this signature satisfies both this declaration and the
        /// matching one in IvcListView.
        /// </summary>
        void EventCallback(string EventType, string EventStub);
        int GetList();
        void RPCCallback(int Handle, string Data);
        void RPCCallbackError(int Handle, int ErrorCode, string ErrorText);
        #endregion

        #region Properties
        string EventType { get; set; }
        TXOrientation Orientation { get; set; }
        #endregion
    }
}
