/*
 * Base for discovery sources: by default Connect reports failure, Disconnect does nothing and
 * ServiceList is a fresh empty dictionary, so subclasses override these. It also gives subclasses
 * the shared Changed event, a logging hook shaped for resolver log callbacks, and a message box
 * helper that makes a passed window the box's owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DaltaRix.Tools;
using MDNSServices;

namespace DaltaRix.SimulatorDiscovery
{
    public class BonjourBase
    {
        public virtual bool Connect(Window window = null)
        {
            return false;
        }

        public virtual void Disconnect()
        {
        }

        public event Action Changed;

        public virtual Dictionary<string, MDNSServiceItem> ServiceList => new Dictionary<string, MDNSServiceItem>();

        protected void LogEvent(string message)
        {
            Log.Info(message);
        }

        protected void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        protected MessageBoxResult ShowMessageBox(string messageBoxText, string caption, Window window = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk)
        {
            if (window == null)
            {
                return MessageBox.Show(messageBoxText, caption, button, icon);
            }

            return MessageBox.Show(window, messageBoxText, caption, button, icon);
        }
    }
}
