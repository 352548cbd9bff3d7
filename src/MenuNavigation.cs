/*
 * Moves a highlight across menu buttons with the arrow keys or a stick, and clicks the highlighted
 * button with confirm keys; this runs only on Windows and Linux players and editors. The
 * Inspector-set matrice maps each source button to neighbours indexed up, right, down and left.
 * Update reads input, GoForward follows a link and SetSelected moves the highlight, while
 * PressButton clicks the current source. After each move, input is ignored for 15 frames.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuNavigation : MonoBehaviour
{
    [Serializable]
    public class LinkedGOArray
    {
        public GameObject source;
        public bool keepFocus;
        public GameObject[] destinations;
    }

    /// <summary>
    /// The first entry is selected at start and again after any press whose entry has keepFocus
    /// off.
    /// </summary>
    public LinkedGOArray[] matrice;

    LinkedGOArray current;
    int limit;
    /// <summary>
    /// Set by each move; Update counts limit up and clears wait once limit exceeds 15.
    /// </summary>
    bool wait;

    void Start()
    {
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.LinuxPlayer
            && Application.platform != RuntimePlatform.LinuxEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            this.enabled = false;
            return;
        }

        current = matrice[0];
        SetSelected(current.source, true);
    }

    void Update()
    {
        if (wait)
        {
            limit++;
            if (limit > 15)
            {
                wait = false;
                limit = 0;
            }
        }

        // Navigation also stops while a Canvas or Image on this object exists but is inactive.
        if (wait || (this.GetComponent<Canvas>() && !this.GetComponent<Canvas>().isActiveAndEnabled) 
            || (this.GetComponent<Image>() && !this.GetComponent<Image>().isActiveAndEnabled))
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetAxis("Vertical")>0.5)
        {
            GoForward(0);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetAxis("Horizontal") > 0.5)
        {
            GoForward(1);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetAxis("Vertical") <-0.5)
        {
            GoForward(2);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetAxis("Horizontal") < -0.5)
        {
            GoForward(3);
        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            PressButton();
        }
    }

    void GoForward(int dir)
    {
        wait = true;
        SetSelected(current.source, false);
        // An unset destination keeps the current button; a set one must also appear as a source in
        // matrice.
        if (current.destinations[dir])
        {
            current = findLinkedGOInMatrice(current.destinations[dir]);
        }
        SetSelected(current.source, true);
        new WaitForSeconds(0.5f);
    }

    void PressButton()
    {
        current.source.GetComponent<Button>().onClick.Invoke();
        // Without keepFocus, the highlight goes back to matrice[0] after the click.
        if (!current.keepFocus)
        {
            SetSelected(current.source, false);
            current = matrice[0];
            SetSelected(current.source, true);
        }
    }

    LinkedGOArray findLinkedGOInMatrice(GameObject g)
    {
        foreach(LinkedGOArray l in matrice)
        {
            if (l.source.Equals(g))
            {
                return l;
            }
        }
        return null;
    }

    // For all usage of boolean
    void SetSelected(GameObject o, bool selected)
    {
        // A selected button gets an unfilled image and a grey normal colour; a deselected one is
        // filled and white.
        if (selected)
        {
            o.GetComponent<Image>().fillCenter = false;
            ColorBlock colors = o.GetComponent<Button>().colors;
            colors.normalColor = Color.grey;
            o.GetComponent<Button>().colors = colors;
        } else
        {
            o.GetComponent<Image>().fillCenter = true;
            ColorBlock colors = o.GetComponent<Button>().colors;
            colors.normalColor = Color.white;
            o.GetComponent<Button>().colors = colors;
        }
    }
}
