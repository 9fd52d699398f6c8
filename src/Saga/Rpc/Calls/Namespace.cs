// Named only by using-directives: no type of it is used.
namespace Saga.Rpc.Calls
{
}
