/*
 * Disposable contract to start and stop scanning for a WlanReconnect list and read it back.
 */
using System;
using System.Collections.Generic;

namespace DaltaRix.Wlan
{
    public interface IWlanReconnection : IDisposable
    {
        void StartScanning(List<WlanReconnect> list);
        void StopScanning();
        List<WlanReconnect> GetReconnectionList();
    }
}
