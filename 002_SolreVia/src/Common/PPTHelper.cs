/*
 * Creates a PowerPoint interop Application in ModifyPPT and swallows any exception thrown while
 * creating it.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace SolreVia.Common
{
    public class PPTHelper
    {
        public static void ModifyPPT(string filePath)
        {
            try
            {
                Application application = new Application();
            }
            catch
            {

            }
        }
    }
}
