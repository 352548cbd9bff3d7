using UnityEngine;

public class DecorScreenAdapt : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so a resolution change is picked up without a restart. For
        // example 1920 by 1080 gives 1.78.
        float screenProportion = Display.displays[0].renderingWidth * 1f / Display.displays[0].renderingHeight;
        // A 1.7 aspect ratio maps to scale 1. For example 1.78 / 1.7 gives about 1.05 wide; height
        // and depth stay unchanged.
        transform.localScale = new Vector3(screenProportion / 1.7f, 1, 1);
    }
}
