// In the facade the interfaces are ordinary types, not embedded (TypeIdentifier) ones, which a
// compiler would not let another assembly implement.
namespace Microsoft.Office.Interop.PowerPoint
{
    internal class TypeIdentifierAttribute : System.Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

namespace PowerPoint
{
    internal class TypeIdentifierAttribute : System.Attribute
    {
    }
}
