using UnityEngine;

/// <summary>
/// The popup showing one feedback notice at a time.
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
                _instance = new GameObject("FeedbackPopup").AddComponent<FeedbackPopup>();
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
        _message = message;
        if (MessageLabel != null)
        {
            MessageLabel.text = message.MessageText;
        }
    }

    public void Hide()
    {
        _message = null;
    }
}
