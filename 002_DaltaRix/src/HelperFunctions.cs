/*
 * Builds lists of manikin identifiers by starting from every value of ManikinNameEnum and
 * subtracting the groups kept in Startup.ManikinNameLists. GetVirtualSimulatorList relies on
 * GetAllManikins for its starting set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaltaRix
{
    public static class HelperFunctions
    {
        public static List<ManikinNameEnum> GetVirtualSimulatorList(bool includeRASimManikins)
        {
            // Set subtraction removes duplicates, so each manikin appears once; the returned
            // list's order comes from the hash set and may differ from enum declaration order.
            HashSet<ManikinNameEnum> retValue = GetAllManikins();
            retValue = retValue.Except(DaltaRix.Startup.ManikinNameLists.NonVirtualManikins).ToHashSet();
            retValue = retValue.Except(DaltaRix.Startup.ManikinNameLists.HiddenSimulators).ToHashSet();
            
            // Called with false, manikins in the RASim group are removed as well; with true they
            // stay unless another group already removed them.
            if (!includeRASimManikins)
            {
                retValue = retValue.Except(DaltaRix.Startup.ManikinNameLists.RASimManikins).ToHashSet();
            }
            
            return retValue.ToList();
        }

        public static List<ManikinNameEnum> GetSimMan3GSimulatorList()
        {
            return DaltaRix.Startup.ManikinNameLists.SimMan3GSimulators.ToList();
        }
        public static HashSet<ManikinNameEnum> GetAllManikins()
        {
            return Enum.GetValues(typeof(ManikinNameEnum)).Cast<ManikinNameEnum>().ToHashSet();
        }
    }
}
