/*
 * A MonoBehaviour base for Helpshift callbacks whose virtual hooks do nothing and whose IsEnabled
 * returns false until a subclass overrides them.
 */
using UnityEngine;
using Helpshift;

public class BaseHelpshiftGameObject : MonoBehaviour
{
    public virtual void didReceiveNotificationCount(string count)
    {

    }

    public virtual void helpshiftSessionEnded(string noop)
    {

    }

    public virtual void updateMetaData()
    {

    }

    public virtual bool IsEnabled()
    {
        return false;
    }

    public virtual void RegisterDeviceToken()
    {

    }
}
