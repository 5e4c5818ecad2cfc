using UnityEngine;
using Xunit;

/// <summary>
/// A card of the "new quick play" window, built with its widgets the way the window's scene holds it.
/// </summary>
public class CardTests : VersusTest
{
    public CardTests(GameServerFixture server) : base(server)
    {
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    private static VersusNewGameSlot Card()
    {
        GameObject card = new GameObject("VersusNewGameSlot");
        card.SetActive(false);
        VersusNewGameSlot slot = card.AddComponent<VersusNewGameSlot>();
        slot.TransitionTime = 0.1f;
        slot.FrontInfo = new GameObject("FrontInfo");
        slot.BackInfo = new GameObject("BackInfo");
        slot.FeeLabelGroup = new GameObject("FeeLabelGroup");
        slot.LoadingIcon = new GameObject("LoadingIcon");
        slot.NbHolesLabel = Child<UILabel>(card, "NbHoles");
        slot.PrizeLabel = Child<UILabel>(card, "Prize");
        slot.FeeLabel = Child<UILabel>(card, "Fee");
        slot.InfoLabel = Child<UILabel>(card, "Info");
        slot.VIPBiggerPrizeLabel = Child<UILabel>(card, "VIPBiggerPrize");
        slot.VIPBiggerPrizeLabel.gameObject.SetActive(false);
        slot.BackTitleLabel = Child<UILabel>(card, "BackTitle");
        slot.DownloadErrorLabel = Child<UILabel>(card, "DownloadError");
        slot.RibbonSprite = Child<UISprite>(card, "Ribbon");
        slot.BackgroundSprite = Child<UISprite>(card, "Background");
        slot.BackRibbonSprite = Child<UISprite>(card, "BackRibbon");
        slot.BackIconVersus = Child<UISprite>(card, "BackIcon");
        slot.IllustrationTexture = Child<UITexture>(card, "Illustration");
        slot.IllustrationTexture.material = Resources.Load("Materials/VersusIllustration", typeof(Material)) as Material;
        card.SetActive(true);
        return slot;
    }

    [Fact]
    public void AGameTypeCardShowsItsGameLoadsItsIllustrationShrinksOffCentreFlipsAndIsPicked()
    {
        VersusGameData vip = VersusGameDataSettings.Instance.GetVersusGameData(2);
        VersusNewGameSlot card = Card();
        Material shared = card.IllustrationTexture.material;
        card.Init(vip, Vector3.zero);
        Assert.Equal("3 Holes", card.NbHolesLabel.text);
        Assert.Equal("5,000", card.PrizeLabel.text);
        Assert.Equal("2,000", card.FeeLabel.text);
        Assert.True(card.VIPBiggerPrizeLabel.gameObject.activeSelf);
        Assert.Equal("Versus_Ribbon_VIP", card.RibbonSprite.spriteName);
        Assert.Equal("VIP match", card.BackTitleLabel.text);
        Assert.Equal("Three holes, one of each par.\n\nFor VIP members: a bigger prize.\n\n", card.InfoLabel.text);
        Assert.Equal("Versus_Crest_VIP", card.BackIconVersus.spriteName);
        Assert.NotSame(shared, card.IllustrationTexture.material);
        Assert.True(card.LoadingIcon.activeSelf);

        // The illustration comes from the game type's bundle; a missing bundle shows the error label.
        card.LoadTexture();
        Pump(() => !card.LoadingIcon.activeSelf);
        Assert.NotNull(card.IllustrationTexture.material.mainTexture);
        Assert.False(card.DownloadErrorLabel.enabled);
        VersusNewGameSlot broken = Card();
        VersusGameData missing = VersusGameDataSettings.Instance.GetVersusGameData(0);
        broken.Init(new VersusGameData { NumberOfHoles = 1, HoleSettings = missing.HoleSettings, GameNameId = missing.GameNameId, NewGameTextureName = "NoSuchIllustration" }, Vector3.zero);
        Assert.Equal("1 Hole", broken.NbHolesLabel.text);
        broken.LoadTexture();
        Pump(() => broken.DownloadErrorLabel.enabled);
        Assert.False(broken.LoadingIcon.activeSelf);

        // Scale: 1 at the panel's centre, 0.25 less per unit off it, never under 0.8.
        card.transform.position = new Vector3(0.4f, 0f, 0f);
        PlayerLoop.Frame();
        Assert.Equal(0.9f, card.transform.localScale.x, 3);
        card.transform.position = new Vector3(-3f, 0f, 0f);
        PlayerLoop.Frame();
        Assert.Equal(0.8f, card.transform.localScale.y, 3);

        // Not clickable yet: taps do nothing. Then the info button flips it; a tap on the back flips it back,
        // and a tap on the front picks the game type.
        int picked = -1;
        card.OnEnterSelected = id => picked = id;
        card.gameObject.SendMessage("SlotSelected");
        Assert.Equal(-1, picked);
        card.SetClickable(true);
        card.gameObject.SendMessage("OnInfoSelected");
        Pump(() => card.BackInfo.activeSelf && !card.FrontInfo.activeSelf);
        PlayerLoop.Run(10);
        card.gameObject.SendMessage("SlotSelected");
        Pump(() => card.FrontInfo.activeSelf && !card.BackInfo.activeSelf);
        Assert.Equal(-1, picked);
        PlayerLoop.Run(10);
        card.gameObject.SendMessage("SlotSelected");
        Assert.Equal(2, picked);
    }
}
