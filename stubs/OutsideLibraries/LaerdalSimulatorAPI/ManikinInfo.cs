// Stand-in for the simulator maker's SDK (not served by any registry): a simulator found by discovery.
using System;
using System.Collections.Generic;
using System.Net;

namespace LaerdalSimulatorAPI
{
    public class ManikinInfo
    {
        public string ComputerName { get; set; }

        public IEnumerable<Tuple<IPAddress>> AddressList { get; set; }
    }
}
