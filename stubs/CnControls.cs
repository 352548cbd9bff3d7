// Stand-in for the CN Controls on-screen stick package: the host's input axes stand in for the
// sticks. It does only what the game's scripts in src/ call.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => UnityEngine.Input.GetAxis(axisName);
    }
}
