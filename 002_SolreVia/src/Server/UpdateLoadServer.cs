/*
 * Declares an empty server class with no members.
 */
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UpdateLoadServer
    {
       
    }
}
