using System;
using UnityEngine;
using System.Collections;
using System.IO;

public class Preloader : MonoBehaviour {
    private const string kNextScene = "bootstrap";
    private bool _isLoadingLevel;

    public Texture2D background;

    // Any other global startup logic
    private void Start() {
        // If the expansion file exists, load it, otherwise try to fetch it from the app store
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        // A null expansion path means external storage is unavailable, so no scene is loaded and
        // no polling starts.
        if (expPath == null) {
            // This means that the external storage is not available 
            // this may caused by connect the device to the PC, switch the device to charge only mode or the device does not have sd card
        }
        else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath); //load the main obb file
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath); //load the patch obb file
            if (mainPath != null) {
                _isLoadingLevel = true;
                Application.LoadLevel(kNextScene);
            }
            else {
                GooglePlayDownloader.FetchOBB();
            }

            StartCoroutine(DownloadOBBSequence(expPath));
        }
    }

    private IEnumerator DownloadOBBSequence(string expPath) {
        string mainPath;

        // Polls every half second until the main expansion file is found. There is no timeout, so
        // this runs for as long as this object lives.
        do {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        }
        while (mainPath == null);

        string mainUri = "file://" + mainPath;

        WWW www = WWW.LoadFromCacheOrDownload(mainUri, 0);
        
        yield return www;

        if (www.error == null) {
            Application.LoadLevel(kNextScene);
        }
        else {
            // If the load fails, the main file is deleted and the coroutine ends without polling
            // again.
            try {
                System.IO.File.Delete(mainPath);
            }
            catch (Exception) {
                // Do nothing
            }
        }
    }

    // Draw the background while GUI contents are rendering
    private void OnGUI() {
        // The background is drawn only once Start has begun loading the next scene.
        if (_isLoadingLevel) {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
        }
    }
}
