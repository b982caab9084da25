using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;
using SolreVia.Common.Enum;
using SolreVia.Windows.ClassWindows;

namespace SolreVia.Server
{
    public class UpdateLoadServer
    {
       
    }
}
