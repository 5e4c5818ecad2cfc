// Stand-in for the NGUI 2.x plug-in: buttons. A click is SendMessage("OnClick") on the button's object.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    private void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
