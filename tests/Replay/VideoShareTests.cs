/*
 * Tests the video share button: which game modes and recording support let it show, and what a
 * click shares and how the button's collider and label follow an upload. Each test builds its own
 * button. Dispose restores the shared game mode and the two Everyplay flags the tests change, then
 * resets the player loop, because the service and the flags outlive a test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class VideoShareTests : IDisposable
{
    /// <summary>
    /// Taken from the shared service when the test is built; the tests change its mode, so Dispose
    /// sets it back to single player.
    /// </summary>
    private readonly TransientDataManager _transient = UnityService<TransientDataManager>.Instance;

    public VideoShareTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        _transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        Everyplay.RecordingSupported = true;
        Everyplay.UploadOnShare = true;
        PlayerLoop.Reset();
    }

    private static VideoShareButton Button()
    {
        GameObject root = new GameObject("VideoShare");
        // Unity delays a component's activation callbacks on an inactive object, so the collider
        // and label are assigned before the button first runs.
        root.SetActive(false);
        VideoShareButton button = root.AddComponent<VideoShareButton>();
        button.BtnCollider = root.AddComponent<BoxCollider>();
        button.BtnLabel = new GameObject("Label").AddComponent<UILabel>();
        root.SetActive(true);
        return button;
    }

    [Fact]
    public void TheButtonShowsOnlyWhereRecordingIsPossibleAndTheModeAllowsIt()
    {
        VideoShareButton button = Button();
        _transient.CurrentGameMode = TransientDataManager.GameMode.Daily;
        // Daily mode passes the career-or-daily check, and the button comes back with its collider
        // enabled.
        button.ActivateVideoSharedButtonOnTallyForCareerOrDaily();
        Assert.True(button.gameObject.activeSelf && button.BtnCollider.enabled);

        // Versus mode is refused by the career-or-daily call but accepted by the versus call;
        // Replay mode is then refused by the versus call.
        _transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        button.ActivateVideoSharedButtonOnTallyForCareerOrDaily();
        Assert.False(button.gameObject.activeSelf);
        button.ActivateVideoSharedButtonOnTallyForVersus();
        Assert.True(button.gameObject.activeSelf);

        _transient.CurrentGameMode = TransientDataManager.GameMode.Replay;
        button.ActivateVideoSharedButtonOnTallyForVersus();
        Assert.False(button.gameObject.activeSelf);

        // Without recording support the button stays hidden even in single player mode.
        Everyplay.RecordingSupported = false;
        _transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        button.ActivateVideoSharedButtonOnTallyForCareerOrDaily();
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void AClickSharesTheHoleAndTheLabelFollowsTheCloseAndTheUpload()
    {
        // The full service manager supplies the persistent and score services used below; one
        // frame lets it start them.
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        WWWPlayer.Player player = UnityService<PersistentManager>.Instance.Players.ActivePlayer;
        string name = player.Name;
        player.Name = "Ann Lee";
        ScoreManager score = UnityService<ScoreManager>.Instance;
        // One shot on the level is what yields the shared score text "Hole in one!" checked below.
        score.ShotsForLevel = 1;
        score.ComputeFinalScore(1);
        VideoShareButton button = Button();

        // Without an upload the share still records its metadata. The expected player name is only
        // the first word of the name set above.
        Everyplay.UploadOnShare = false;
        button.OnVideoShareClicked();
        // The name is restored right after the click so later tests see the profile unchanged.
        player.Name = name;
        Assert.Equal(new object[] { "Golf", "Career", "Ann", "Hole in one!" },
            new[] { "game_name", "game_mode", "player_name", "score" }.Select(k => Everyplay.Shared[^1][k]));
        Assert.True(button.BtnCollider.enabled);
        Assert.Equal("Share replay", button.BtnLabel.text);

        bool disabledWhileUploading = false;
        // Samples the button inside the upload's progress callback, where it must be disabled and
        // labelled "Sharing...".
        Everyplay.UploadDidProgressDelegate progress = (id, done) => disabledWhileUploading = !button.BtnCollider.enabled && button.BtnLabel.text == "Sharing...";
        Everyplay.UploadDidProgress += progress;
        Everyplay.UploadOnShare = true;
        button.OnVideoShareClicked();
        Everyplay.UploadDidProgress -= progress;
        Assert.True(disabledWhileUploading);
        // After a share that uploads, the button is hidden and its label is back to its idle text.
        Assert.False(button.gameObject.activeSelf);
        Assert.Equal("Share replay", button.BtnLabel.text);
    }
}
