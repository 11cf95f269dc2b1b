/*
 * Wraps a BonjourResolver for the given service names and exposes its discovered services through
 * the BonjourBase contract. Connect first checks the Bonjour system service and offers to start it
 * when it is stopped. Only after that check passes does it wire the resolver's log and
 * list-updated events and start the resolver. Each list update is passed on as the base Changed
 * event, and Disconnect unhooks the same two handlers before stopping the resolver.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DaltaRix.Resources;
using DaltaRix.Tools;
using MDNSServices;

namespace DaltaRix.SimulatorDiscovery
{
    public class Bonjour : BonjourBase
    {
        /// <summary>
        /// Upper bound on the start attempts TryStartService makes before it gives up.
        /// </summary>
        private const int MAX_TRY_CNT = 3;
        private List<string> serviceNames;
        private BonjourResolver resolver;

        public Bonjour(List<string> serviceNames)
        {
            this.serviceNames = serviceNames;
            resolver = new BonjourResolver(serviceNames);
        }

        public HandleService.ServiceStatus_t Status => HandleService.getStatus;

        public override bool Connect(Window window = null)
        {
            try
            {
                // A false result means the user has already been shown why, so the resolver is
                // left unconnected and unsubscribed.
                bool chkOk = CheckBonjourService(window);
                if (!chkOk)
                    return chkOk;
                // Handlers are attached before resolver.Connect, so any update raised while
                // connecting already reaches listeners.
                resolver.LogEvent += LogEvent;
                resolver.ListUpdated += ListUpdated;
                resolver.Connect();
                return true;
            }
            catch (Exception e)
            {
                // The failure is logged and shown with the exception text, and the method then
                // falls through to return false.
                Log.Info(e, Texts.BonjourException);
                ShowMessageBox(Texts.BonjourException + string.Format(": {0}", e), Texts.BonjourService, window, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return false;
        }

        private void ListUpdated()
        {
            RaiseChanged();
        }

        public override void Disconnect()
        {
            try
            {
                if (resolver != null)
                {
                    resolver.ListUpdated -= ListUpdated;
                    resolver.LogEvent -= LogEvent;
                    resolver.Disconnect();
                }
            }
            catch (Exception e)
            {
                Log.Info(e, "Disconnecting from Bonjour failed");
            }
        }

        /// <summary>
        /// Checks if the service is up and running.
        /// </summary>
        /// <returns>false if it is NOT started</returns>
        public bool CheckBonjourService(Window window = null)
        {
            // Only the stopped and not-installed states block connecting; any other status falls
            // through to true.
            switch (Status)
            {
                case HandleService.ServiceStatus_t.ServiceStatusStopped:
                    var yesNo = ShowMessageBox(Texts.BonjourIsStopped, Texts.BonjourService, window, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    // This stays empty if the user cancels, so the failure message then carries no
                    // reason text.
                    string res = string.Empty;
                    if (yesNo == MessageBoxResult.OK)
                    {
                        res = TryStartService();
                        // A null result from TryStartService is the success signal.
                        if (res == null) return true;
                    }
                    ShowMessageBox(Texts.BonjourFailedToStart + ":" + res, Texts.BonjourService, window, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                case HandleService.ServiceStatus_t.ServiceStatusNotInstalled:
                    ShowMessageBox(Texts.BonjourNotInstalled, Texts.BonjourService, window, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
            }

            return true;
        }

        public string TryStartService()
        {
            string res = string.Empty;
            // Starting from an empty string makes the loop run at least once. It retries until
            // startService returns null or three calls have been made, so two failures followed by
            // a success end on the third call with null.
            for (int i = 0; res != null && i < MAX_TRY_CNT; i++)
            {
                res = HandleService.startService();
            }
            // Null on success, otherwise the last non-null value from startService.
            return res;
        }

        public override Dictionary<string, MDNSServiceItem> ServiceList
        {
            get
            {
                if (resolver == null)
                    return new Dictionary<string, MDNSServiceItem>();
                return resolver.GetServiceList();
            }
        }
    }
}
