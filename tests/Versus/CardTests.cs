using UnityEngine;
using Xunit;

/// <summary>
/// A card of the "new quick play" window, as its view holds it; taps are clicks on its buttons.
/// </summary>
public class CardTests : VersusTest
{
    public CardTests(GameServerFixture server) : base(server)
    {
    }

    private static VersusNewGameSlot Card()
    {
        return ((GameObject)Object.Instantiate(Resources.Load("GUI/VersusNewGameSlot"))).GetComponent<VersusNewGameSlot>();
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
        card.FrontInfo.SendMessage("OnClick");
        Assert.Equal(-1, picked);
        card.SetClickable(true);
        card.FrontInfo.transform.Find("InfoButton").SendMessage("OnClick");
        Pump(() => card.BackInfo.activeSelf && !card.FrontInfo.activeSelf);
        PlayerLoop.Run(10);
        card.BackInfo.SendMessage("OnClick");
        Pump(() => card.FrontInfo.activeSelf && !card.BackInfo.activeSelf);
        Assert.Equal(-1, picked);
        PlayerLoop.Run(10);
        card.FrontInfo.SendMessage("OnClick");
        Assert.Equal(2, picked);

        // Set up again while flipped to its back: the card is front side up and a tap picks it.
        card.FrontInfo.transform.Find("InfoButton").SendMessage("OnClick");
        Pump(() => card.BackInfo.activeSelf && !card.FrontInfo.activeSelf);
        PlayerLoop.Run(10);
        card.Init(vip, Vector3.zero);
        picked = -1;
        card.FrontInfo.SendMessage("OnClick");
        Assert.Equal(2, picked);
    }
}
