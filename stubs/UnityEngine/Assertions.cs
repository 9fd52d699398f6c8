// Stand-in for UnityEngine.Assertions: RequestPvPBattle names it in a using-directive; nothing it uses lives in it.
namespace UnityEngine.Assertions
{
}
