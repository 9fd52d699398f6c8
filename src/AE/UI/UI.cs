// The AE.UI namespace: the trigger files name it in using-directives; nothing they use lives in it.
namespace AE.UI {
}
