using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// P, Escape or gamepad button 7 clicks the Button on this object in any frame where the component
/// runs.
/// </summary>
public class ShortcutListener : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button7))
        {
            this.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
    }
}
