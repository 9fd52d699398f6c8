// Stands in for the Vectrosity line-drawing plug-in: named only by a using-directive, no type of it is used.
namespace Vectrosity
{
}
