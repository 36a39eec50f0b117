/*
 * Lazily fetches the shell's encounter, patient, site, user and VIM COM objects from a session
 * object and hands them out as properties, along with the session's host time converted by
 * DateFunctions.DateToFMDate. Every service getter goes through _getService, which moves itself
 * onto the UI thread when needed and then asks Session for the object by the CLSID of the matching
 * class. Session is created on first use, so it exists before any other service is fetched.
 * Dispose and the finalizer release every cached object and null the fields, so a later property
 * read fetches a fresh object.
 */
using System;
using CIA_CSS;
using CSS_Encounter;
using CSS_Patient;
using CSS_Site;
using CSS_User;
using CIA_VIM;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Threading;

namespace RENSAVIO.Common.VueCentric
{
	/// <summary>
	/// Contains basic context commands for returning Vue COM objects.
	/// </summary>
	public class VueCentricContextProvider : IContextProvider, IDisposable
    {
        /// <summary>
        /// Each backing field is filled on first read by its property; a caller may also set it
        /// directly, which skips the session lookup.
        /// </summary>
        private ICSS_Encounter _encounter;
        private ICSS_Patient _patient;
        private ICSS_Session _session;
        private ICSS_Site _site;
        private ICSS_User _user;
        private IVIM _vim;

        /// <summary>
        /// Vue ICSS_Encounter COM object.
        /// </summary>
        public ICSS_Encounter Encounter
        {
            // The null-coalescing assignment fetches only while the field is null; if _getService
            // throws, the field stays null and the next read tries again.
            get { return _encounter ?? (_encounter = _getService<ICSS_Encounter, EncounterClass>()); }
            set { _encounter = value; }
        }

        /// <summary>
        /// Vue ICSS_Patient COM object.
        /// </summary>
        public ICSS_Patient Patient
        {
            get { return _patient ?? (_patient = _getService<ICSS_Patient, PatientClass>()); }
            set { _patient = value; }
        }

        /// <summary>
		/// Vue ICSS_Site COM object.
        /// </summary>
        public ICSS_Site Site
        {
            get { return _site ?? (_site = _getService<ICSS_Site, SiteClass>()); }
            set { _site = value; }
        }

        /// <summary>
        /// Vue ICSS_User COM object.
        /// </summary>
        public ICSS_User User
        {
            get { return _user ?? (_user = _getService<ICSS_User, UserClass>()); }
            set { _user = value; }
        }

        /// <summary>
        /// Vue IVIM COM object.
        /// </summary>
        public IVIM Vim
        {
            get { return _vim ?? (_vim = _getService<IVIM, VIMClass>()); }
            set { _vim = value; }
        }

        /// <summary>
        /// Vue ICSS_Session COM object - Empty Session that belongs to thread 0.
        /// </summary>
        public ICSS_Session Session
        {
            get
            {
                // Session is not fetched through _getService, because _getService needs Session to
                // find every other service.
                return _session ?? (_session = new ThreadBoundSession());
            }
            set { _session = value; }
        }

        /// <summary>
        /// Fileman Date that is based on <see cref="Session"/>.HostDateTime.
        /// </summary>
        public double FMNow
        {
            // Both FM values read HostDateTime on every access, so repeated reads follow the
            // session's clock; FMToday drops the time of day by taking .Date first.
            get { return DateFunctions.DateToFMDate(Session.HostDateTime); }
        }

        /// <summary>
        /// Fileman Date that is based on <see cref="Session"/>.HostDateTime.Date.
        /// </summary>
        public double FMToday
        {
            get { return DateFunctions.DateToFMDate(Session.HostDateTime.Date); }
        }

        /// <summary>
        /// Destructor, for removing COM objects.
        /// </summary>
        ~VueCentricContextProvider()
        {
            try
            {
                _disposeUnmanagedResources();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in destructor for VueCentricContextProvider: " + e.Unroll());
            }
        }

        /// <summary>
        /// Removes COM objects.
        /// </summary>
        private void _disposeUnmanagedResources()
        {
            // Each field is released and then nulled, so the lazy getters would build new objects
            // if the provider is used after disposal.
            _encounter.DisposeOrRelease();
            _encounter = null;

            _patient.DisposeOrRelease();
            _patient = null;

            _site.DisposeOrRelease();
            _site = null;

            _user.DisposeOrRelease();
            _user = null;

            _vim.DisposeOrRelease();
            _vim = null;

            _session.DisposeOrRelease();
            _session = null;
        }

        /// <summary>
        /// Dispose everything.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The first read of IsInFinalizerThread in the process can force a full garbage
                // collection; the info line is written only when Dispose is not running on the
                // finalizer thread.
                if (!FinalizerThreadDetector.IsInFinalizerThread)
                    LogService.Info("Disposing VueCentricContextProvider");
                _disposeUnmanagedResources();
            
            }
            catch (Exception e)
            {
                RENSAVIO.Common.Service.Logging.LogService.Error("Error in VueCentricContextProvider Dispose", e);
            }
            
        }

        /// <summary>
        /// Helper for retrieving COM objects.
        ///
        ///
        /// Most of the Vue COM objects must be retrieved from threads that are equal to thread 0.
        /// This throws a ContextException if the COM object cannot be retrieved.
        /// </summary>
        /// <typeparam name="I">Interface to be retrieved.</typeparam>
        /// <typeparam name="T">Implementation for interface, which is used to retrieve the CLSID.</typeparam>
        /// <returns>COM object.</returns>
        private I _getService<I, T>()
            where I : class
            where T : class
        {
            // Off the UI thread, the method calls itself again through a blocking
            // UiSyncContext.OnUI, where IsUiAccess is true, and the lambda stores that call's
            // return value in result.
            if (!UiSyncContext.IsUiAccess)
            {
                I result = null;
                UiSyncContext.OnUI(x => result = _getService<I, T>());
                return result;
            }

            // typeof(T).GUID is the CLSID of the COM class; the 'as I' cast turns an object of the
            // wrong interface into null, which is reported the same way as a missing service.
            var service = Session.FindServiceByCLSID(typeof (T).GUID) as I;
            if (service == null) throw ContextException.For(typeof(T).Name);

            return service;
        }
    }
}
