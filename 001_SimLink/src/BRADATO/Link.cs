/*
 * Notifies a separate local program of application start and stop, session start and stop, and log
 * text. It finds that program's window by its title and sends it a WM_COPYDATA message. Each
 * static method copies its string into unmanaged ANSI memory and tags the message with one of the
 * event codes below in dwData. It passes the caller's window handle as wParam and frees the memory
 * once SendMessage returns. The methods keep no state and can be called in any order.
 */
using System;
using System.Runtime.InteropServices;

namespace BRADATO
{
    /// <summary>
    /// Forwards application and session changes to the local window titled "BRADATO Simulation
    /// Interface" as WM_COPYDATA messages. Every call returns quietly when that window is not open.
    /// </summary>
    public class Link
    {
        private struct MESSAGE
        {
            IntPtr softwareName;
            IntPtr strText;
        }

        /// <summary>
        /// Event codes placed in dwData so the receiving window can tell the five message kinds
        /// apart; each public method sends exactly one of them.
        /// </summary>
        public const int eventStartApplication = 1;
        public const int eventStopApplication = 2;
        public const int eventLogEvent = 3;
        public const int eventSessionStarted = 4;
        public const int eventSessionStop = 5;
        
        /// <summary>
        /// Returns false when no window with the title is found and true after the message has been
        /// sent; the other methods report nothing to the caller.
        /// </summary>
        static public bool startApplication(string name, IntPtr myHandle)
        {
            int hWnd = Win32.FindWindow(null, "BRADATO Simulation Interface");
            if (hWnd == 0)
                return false;

            // The ANSI copy lives in unmanaged memory so its pointer can be handed to another
            // process through WM_COPYDATA.
            IntPtr lptr = Marshal.StringToHGlobalAnsi(name);

            Win32.COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)eventStartApplication;
            cds.cbData = name.Length;
            cds.lpData = lptr;
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, (int)myHandle, ref cds);

            // Freed only after SendMessage returns, because SendMessage waits for the receiver to
            // process WM_COPYDATA and the data must stay valid until then.
            Marshal.FreeHGlobal(lptr);
            return true;
        }

        static public void stopApplication(string name, IntPtr myHandle)
        {
            // Find window
            int hWnd = Win32.FindWindow(null, "BRADATO Simulation Interface");
            if (hWnd == 0)
                return; // not running

            IntPtr lptr = Marshal.StringToHGlobalAnsi(name);

            Win32.COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)eventStopApplication;
            cds.cbData = name.Length;
            cds.lpData = lptr;
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, (int)myHandle, ref cds);

            Marshal.FreeHGlobal(lptr);
        }

        static public void startNewSession(string name, IntPtr myHandle)
        {
            // Find window
            int hWnd = Win32.FindWindow(null, "BRADATO Simulation Interface");
            if (hWnd == 0)
                return; // not running


            IntPtr lptr = Marshal.StringToHGlobalAnsi(name);

            Win32.COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)eventSessionStarted;
            cds.cbData = name.Length;
            cds.lpData = lptr;
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, (int)myHandle, ref cds);

            Marshal.FreeHGlobal(lptr);
        }


        static public void logEvent(string eventText, IntPtr myHandle)
        {
            // Find window
            int hWnd = Win32.FindWindow(null, "BRADATO Simulation Interface");
            if (hWnd == 0)
                return; // not running

            IntPtr lptr = Marshal.StringToHGlobalAnsi(eventText);

            Win32.COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)eventLogEvent;
            // cbData is set from the character count of the text, as in every other method here.
            cds.cbData = eventText.Length;
            cds.lpData = lptr;
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, (int)myHandle, ref cds);

            Marshal.FreeHGlobal(lptr);
        }
        
        static public void StopSession(string name, IntPtr myHandle)
        {
            // Find window
            int hWnd = Win32.FindWindow(null, "BRADATO Simulation Interface");
            if (hWnd == 0)
                return; // not running

            IntPtr lptr = Marshal.StringToHGlobalAnsi(name);

            Win32.COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)eventSessionStop;
            cds.cbData = name.Length;
            cds.lpData = lptr;
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, (int)myHandle, ref cds);

            Marshal.FreeHGlobal(lptr);
        }
        
    }
}
