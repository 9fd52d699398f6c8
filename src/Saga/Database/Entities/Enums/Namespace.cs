// Named only by using-directives (several battle nodes); no type of it is used.
namespace Saga.Database.Entities.Enums
{
}
