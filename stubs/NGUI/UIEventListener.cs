// Stand-in for NGUI's UIEventListener: the component that Get adds to an object, through which a
// click on that object reaches the window's handler. NGUI calls OnClick when the object is
// clicked; here the host clicks by calling OnClick.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>The object's listener, added on first use.</summary>
    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    /// <summary>A click on the object: calls onClick with it, if the object is active.</summary>
    public void OnClick()
    {
        if (onClick != null && isActiveAndEnabled) onClick(gameObject);
    }
}
