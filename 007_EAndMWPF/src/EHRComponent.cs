/*
 * Hosts the E&M WPF view inside a COM-visible Windows Forms control that the host creates by its
 * ProgId. The constructor lays out the control and subscribes to the host's NOTIFY.VEM event. The
 * preference service, the view and the view model are built only when Load fires, so they exist
 * only once the control has been loaded. A notification can switch the current encounter to a
 * visit number taken from the event text, and it then brings the control forward. Dispose releases
 * the preference service, the view model and the event subscription before the base form and the
 * host-wide resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EAndMWPF.Context;
using EAndMWPF.Preferences;
using EAndMWPF.Repository;
using EAndMWPF.Util;
using EAndMWPF.ViewModel;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Events;
using RENSAVIO.ActiveForms;
using System.Windows;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;

namespace EAndMWPF
{
    [ProgId("CytaDex.EMWPF")]
    [Guid("D18673EB-63CC-48EB-A58E-9F40CEA7C767")]
    [ComVisible(true)]
    public class EHRComponent : TvcBaseForm, IDisposable
    {
        private VcEvents _events;
        private Preferences.IPreferenceService _prefService;

        public EHRComponent()
        {
            InitializeComponent();
            Load += new EventHandler(_onLoad);
            HelpFile = "GarralinFenbebexE&M.chm";
            // The subscription is made in the constructor, not in Load, so notifications are
            // handled even before the view exists; the handler does not touch the view.
            _events = new VcEvents(typeof(EHRComponent));
            _events.Subscribe("NOTIFY.VEM", _handleNotifyVEM);
        }

        /// <summary>
        /// Because the class lists IDisposable again, interface calls to Dispose map to this public
        /// method rather than the inherited one; calls through a Control reference still reach the
        /// base Dispose.
        /// </summary>
        public new void Dispose()
        {
            _prefService.TryDispose();
            if (elementHost1.Child is Views.EMView emView && emView.DataContext is IDisposable vm)
                vm.TryDispose();
            _events.TryDispose();
            base.Dispose(true);
            RENSAVIO.Common.VCInit.ReleaseAll();
        }

        private void _handleNotifyVEM(string eventType, string eventStub)
        {
            try
            {
                const string VISIT_IEN_QUERY = "VSIT=";
                // The visit number is everything after "VSIT=" to the end of the text, so
                // "VSIT=123" sets the handle to 123. With trailing text such as "VSIT=123;X",
                // TryParse fails and the encounter is left unchanged.
                var point = eventStub.IndexOf(VISIT_IEN_QUERY);
                if (point != -1 && int.TryParse(eventStub.Substring(point + VISIT_IEN_QUERY.Length), out int visitIen))
                    RENSAVIO.Common.VueCentric.Context.Encounter.Handle = visitIen;

                // The control is brought forward even when no visit number was found.
                RENSAVIO.Common.VueCentric.Context.Vim.BringToFront(this);
            }
            catch (Exception ex)
            {
                RENSAVIO.Common.Service.Message.MessageService.ErrorMessage(ex, "Error raising E&M Component");
            }
        }

        private void _onLoad(object sender, EventArgs e)
        {
            var serializer = new EMPreferenceSerializer();
            _prefService = new RPMSPreferenceService(
                "BGOVEM GETCOLOR",
                "BGOVEM COLORDER",
                RENSAVIO.Common.VueCentric.RpcClient.Instance,
                serializer);

            WpfLoadHelper.ClearFpError();
            // The view attaches the preference service to its grid in its constructor, so the
            // service must exist before the view is built.
            var view = new Views.EMView(_prefService);
            WpfLoadHelper.ClearFpError();
            var viewModel = new EMViewModel(new EMRepository(), new EHRContext());
            WpfLoadHelper.ClearFpError();
            // ContainingControl is set before the view model is assigned to the view, so it is
            // already in place when the view first receives its data context.
            viewModel.ContainingControl = this;
            WpfLoadHelper.ClearFpError();
            view.DataContext = viewModel;
            WpfLoadHelper.ClearFpError();

            elementHost1.Child = view;
            WpfLoadHelper.ClearFpError();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(400, 282);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // EHRComponent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "EHRComponent";
            this.Size = new System.Drawing.Size(400, 282);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Anchored on all four sides, so the hosted WPF view resizes with the control.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.ComponentModel.IContainer components = null;
    }
}
