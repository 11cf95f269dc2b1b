// Stand-in for the maker's LLEAPGattClient library: the Bluetooth LE scanner for simulators. No Bluetooth scanning
// is done here, so no device is ever found and DeviceUpdated is never raised.
using System;
using System.Collections.Generic;

namespace LLEAPGattClient
{
    public class BLEManager : IDisposable
    {
        public enum BLEDeviceChangeEnum
        {
            Added,
            Removed,
            NameChanged
        }

        public BLEManager(Action<string> log)
        {
        }

        public event Action<BLEDevice, BLEDeviceChangeEnum> DeviceUpdated;

        /// <summary>
        /// Adds products to look for; with no scanning here, nothing is looked for.
        /// </summary>
        public void AddProductFilter(List<BLEDevice.BluetoothProductID> productIds)
        {
        }

        public void Dispose()
        {
        }
    }
}
