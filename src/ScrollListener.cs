/*
 * Declares a component whose Start and Update have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI ;
using UnityEngine.EventSystems;

public class ScrollListener : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
