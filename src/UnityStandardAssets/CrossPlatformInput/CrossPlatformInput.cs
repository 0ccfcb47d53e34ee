// CarUserControl imports this namespace and calls nothing from it.
namespace UnityStandardAssets.CrossPlatformInput
{
}
