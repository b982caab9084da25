// Stand-in for the licence dongle's check: the dongle is a device that can't be had here, so the
// check always reports it absent. The licence check stays in force.
namespace SolreVia.Common
{
    public class DogHardWareCheck
    {
        /// <summary>
        /// Whether the licence dongle is plugged in: never, here.
        /// </summary>
        public bool CheckLink()
        {
            return false;
        }
    }
}
