namespace SolreVia.Common
{
}
