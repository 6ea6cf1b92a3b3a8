// Stand-in for the Unity Standard Assets FirstPersonController.
namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour
    {
    }
}
