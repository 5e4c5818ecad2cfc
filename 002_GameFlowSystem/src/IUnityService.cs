/// <summary>
/// A game service driven by the UnityServiceManager: started once, updated every frame, told of the
/// app's resume and quit.
/// </summary>
public interface IUnityService
{
    void Start();
    void Update();
    void OnApplicationUnpause();
    void OnApplicationQuit();
}
