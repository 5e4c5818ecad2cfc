/// <summary>
/// One notice for the feedback popup.
/// </summary>
public class FeedbackMessage
{
    public FeedbackType Type;
    public string MessageText;
    public int RewardAmount;
    public string GearDetailSpriteName;
    public string OpponentPlayerId;
    public string OpponentAvatarImageUrl;
    public ItemInfo UnlockItemInfo;
}
