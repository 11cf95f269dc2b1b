/*
 * Collects nearby manikins from Bluetooth LE advertisements into a dictionary keyed by Bluetooth
 * address. The constructor creates the watcher and hooks OnAdvertisementReceived, InitializeScan
 * sets which manikin type codes count, Scan starts the watcher, and StopScan stops it and then
 * calls KillBleServer. Each qualifying advertisement adds or refreshes an entry, and
 * getManikinList exposes that same live dictionary to callers.
 */
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Storage.Streams;

using ObsaVex;

namespace DaltaRix.SimulatorDiscovery
{ 
    internal partial class BleManikinScanner
    {
        /// <summary>
        /// Company identifier that an advertisement's first manufacturer data section must carry to
        /// be considered.
        /// </summary>
        static ushort ZalrevelManufactorerId = 0x01CA;
        private BluetoothLEAdvertisementWatcher bluetoothLEAdvertisementWatcher;

        private Dictionary<UInt64, ManikinFound> manikinList;
        private int[] manikinTypesToScanFor;

        /// <summary>
        /// Returns the scanner's own dictionary, not a copy, so its contents keep changing while
        /// the watcher runs.
        /// </summary>
        public Dictionary<UInt64, ManikinFound> getManikinList()
        {
            return manikinList;
        }

        #region Public Interface

        public BleManikinScanner()
        {
            manikinList = new Dictionary<UInt64, ManikinFound>();

            StartBLEServer();
        }

        /// <summary>
        /// Must run before advertisements arrive, because the handler loops over
        /// manikinTypesToScanFor for every advertisement with a matching company id. The array
        /// reference is kept as given and the method always returns true.
        /// </summary>
        public bool InitializeScan(int[] manikinCodes)
        {
            manikinTypesToScanFor = manikinCodes;

            return true;
        }

        public void Scan()
        {
            try
            {
                LookForBeacons();
            }
            catch (Exception ex)
            {
                NetDataLib.Log.Error(ex, "Error scanning for BLE");
            }
        }

        public void StopScan()
        {
            try
            {
                if (this.bluetoothLEAdvertisementWatcher != null)
                {
                    this.bluetoothLEAdvertisementWatcher.Stop();
                }

                KillBleServer();
            }
            catch (Exception ex)
            {
                NetDataLib.Log.Error(ex, "Error stopping BLE scan");
            }
        }

        #endregion

        /// <summary>
        /// Calls KillBleServer before creating a new watcher, then subscribes the handler; the
        /// watcher is not started until LookForBeacons.
        /// </summary>
        public void StartBLEServer()
        {
            KillBleServer();

            bluetoothLEAdvertisementWatcher = new BluetoothLEAdvertisementWatcher();
            this.bluetoothLEAdvertisementWatcher.Received += OnAdvertisementReceived;
        }

        public void LookForBeacons()
        {
            if (this.bluetoothLEAdvertisementWatcher != null)
            {
                this.bluetoothLEAdvertisementWatcher.Start();
            }
        }

        // https://docs.microsoft.com/en-us/uwp/api/windows.devices.bluetooth.advertisement.bluetoothleadvertisementwatcher
        // https://docs.microsoft.com/en-us/uwp/api/windows.devices.bluetooth.advertisement.bluetoothleadvertisementreceivedeventargs
        private void OnAdvertisementReceived(BluetoothLEAdvertisementWatcher watcher, BluetoothLEAdvertisementReceivedEventArgs eventArgs)
        { 
            // Only the first manufacturer data section is examined, and advertisements without a
            // local name are ignored.
            var advertisementData = eventArgs.Advertisement.ManufacturerData;

            if (advertisementData.Count > 0)
            {
                BluetoothLEManufacturerData manufacturerSpecificData = advertisementData[0];

                if (eventArgs.Advertisement.LocalName.Length > 0)
                {
                    // Read all data
                    using (DataReader reader = DataReader.FromBuffer(manufacturerSpecificData.Data))
                    {
                        int manikinType = 0;

                        // The first byte read becomes the manikin type; an empty payload leaves it
                        // at 0.
                        for (var i = 0; i < reader.UnconsumedBufferLength; i++)
                        {
                            var data = reader.ReadByte();

                            if (i == 0)
                            {
                                manikinType = data;
                            }
                        }

                        // Example: with a company id equal to ZalrevelManufactorerId, a first byte
                        // of 5 and scan codes {3, 5}, the device is accepted; a type not in the
                        // list is dropped.
                        if (manufacturerSpecificData.CompanyId == ZalrevelManufactorerId)
                        {
                            bool allowedManikinType = false;

                            foreach (int code in manikinTypesToScanFor)
                            {
                                if (code == manikinType)
                                {
                                    allowedManikinType = true;
                                }
                            }

                            if (allowedManikinType)
                            {
                                ManikinFound manikinFound = new ManikinFound();

                                manikinFound.Name = eventArgs.Advertisement.LocalName;
                                // The address and signal strength are converted through their
                                // string forms into UInt64 and Int32.
                                manikinFound.ManikinBtHwId = UInt64.Parse(eventArgs.BluetoothAddress.ToString());
                                manikinFound.ManikinTypeId = manikinType;
                                manikinFound.SignalStrength = Int32.Parse(eventArgs.RawSignalStrengthInDBm.ToString()); 

                                // Keyed by address, so repeated advertisements from one device
                                // replace its entry and keep only the latest name and signal
                                // strength.
                                if (manikinList.ContainsKey(manikinFound.ManikinBtHwId))
                                {
                                    manikinList[manikinFound.ManikinBtHwId] = manikinFound;
                                }
                                else
                                {
                                    manikinList.Add(manikinFound.ManikinBtHwId, manikinFound);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Snapshot of one advertisement: name, address, type byte and signal strength in dBm,
        /// starting from empty or zero.
        /// </summary>
        public class ManikinFound
        {
            public ManikinFound()
            {
                Name = "";
                ManikinBtHwId = 0;
                ManikinTypeId = 0;
                SignalStrength = 0;
            }

            public string Name { get; set; }
            public UInt64 ManikinBtHwId { get; set; }
            public int ManikinTypeId { get; set; }
            public int SignalStrength { get; set; }
        };
    }
}
