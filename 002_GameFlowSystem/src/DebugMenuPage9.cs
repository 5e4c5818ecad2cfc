/*
 * Holds an FTUE stage picked with arrow buttons and shown as its number and name, plus a handler
 * that forces main-menu notifications when the main menu exists.
 */
using UnityEngine;

public class DebugMenuPage9 : DebugMenuPageBase
{
    public UILabel CheckpointDescriptionLabel;
    FtueProgress.FtueStage checkpointFTUEStage;

    #region Debug menu
    public override void OnOpen()
    {
        // Each open restarts the picker at SelectGender.
        checkpointFTUEStage = FtueProgress.FtueStage.SelectGender;
        UpdateCheckpointDescription();
    }

    void UpdateCheckpointDescription()
    {
        CheckpointDescriptionLabel.text = ((int)checkpointFTUEStage).ToString() + "-" + checkpointFTUEStage.ToString();
    }

    void OnRestartFTUE()
    {
      
    }

    void OnGoToCheckpoint()
    {

    }

    void OnPreviousCheckpoint()
    {
        // Back from value 0 wraps to CompleteDaily; other steps move by one integer, so a value
        // with no name shows as its number in both parts of the label.
        if (checkpointFTUEStage == 0)
        {
            checkpointFTUEStage = FtueProgress.FtueStage.CompleteDaily;
        }
        else
        {
            checkpointFTUEStage--;
        }
        UpdateCheckpointDescription();
    }

    void OnNextCheckpoint()
    {
        if (checkpointFTUEStage == FtueProgress.FtueStage.CompleteDaily)
        {
            checkpointFTUEStage = FtueProgress.FtueStage.SelectGender;
        }
        else
        {
            checkpointFTUEStage++;
        }
        UpdateCheckpointDescription();
    }
   
    void OnSkipAllFTUE()
    {
      
    }

    void PostToFb()
    {

    }

    void ActiveMainMenuNotifications()
    {
        // Guarded because MainMenu.Instance may be absent.
        if (MainMenu.Instance)
        {
            MainMenu.Instance.ForceMainMenuNotifications();
        }
    }
    #endregion
}
