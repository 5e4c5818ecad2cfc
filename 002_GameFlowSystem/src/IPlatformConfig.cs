/*
 * A config that reports a Unity runtime platform.
 */
using UnityEngine;

public interface IPlatformConfig
{
    RuntimePlatform GetPlatform();
}
