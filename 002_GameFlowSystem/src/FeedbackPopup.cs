/*
 * Keeps a single notice popup: the first use of Instance instantiates its prefab from Resources,
 * Init keeps it across scene loads, and Show and Hide set the current notice and the label text.
 * IsShowing is true only while a notice is set, so callers can check before replacing one.
 */
using UnityEngine;

/// <summary>
/// The popup showing one feedback notice at a time, in the label of its view (GUI/Popup/FeedbackPopup).
/// </summary>
public class FeedbackPopup : MonoBehaviour
{
    private static FeedbackPopup _instance;

    public static FeedbackPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The loaded resource must be a GameObject whose root carries a FeedbackPopup
                // component.
                _instance = ((GameObject)Instantiate(Resources.Load("GUI/Popup/FeedbackPopup", typeof(GameObject)))).GetComponent<FeedbackPopup>();
            }
            return _instance;
        }
    }

    public UILabel MessageLabel;

    private bool _isInit;
    private FeedbackMessage _message;

    public FeedbackMessage Message
    {
        get { return _message; }
    }

    public bool IsInit()
    {
        return _isInit;
    }

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        _isInit = true;
    }

    public bool IsShowing()
    {
        return _message != null;
    }

    public void Show(FeedbackMessage message)
    {
        // Any notice already shown is replaced, not queued.
        _message = message;
        MessageLabel.text = message.MessageText;
        Debug.Log("Notice shown (" + message.Type + "): " + MessageLabel.text);
    }

    public void Hide()
    {
        _message = null;
        MessageLabel.text = string.Empty;
    }
}
