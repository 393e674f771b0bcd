// Stand-in for the engine's scene load mode (only Single loads are made here).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
