/*
 * Holds one row of a two-player strokes result table: a level number, each player's score and
 * points, and two background sprites. Awake resets the row to blank placeholders, and
 * UpdateLeadingInformations recolours the leading player's labels.
 */
using UnityEngine;

public class VersusStrokesLevelResultLine : MonoBehaviour
{
    private Transform _cachedTransform;
    [HideInInspector]
    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    public UILabel LevelNumLabel;
    public UILabel P1ScoreLabel;
    public UILabel P2ScoreLabel;

    public UILabel P1PointsLabel;
    public UILabel P2PointsLabel;

    public UISprite BackgroundSprite;
    public UISprite TotalBackgroundSprite;

    public Color LeadingColor;

    public void Awake()
    {
        this.ClearLine();
    }

    public void ClearLine()
    {
        LevelNumLabel.text = string.Empty;
        // Dashes mark a row with no result yet; both backgrounds start hidden.
        P1ScoreLabel.text = P2ScoreLabel.text = "-";
        P1PointsLabel.text = P2PointsLabel.text = "-";
        BackgroundSprite.enabled = false;
        TotalBackgroundSprite.enabled = false;
    }

    public void UpdateLeadingInformations(bool isP1Leading)
    {
        // Only the leader's labels change colour; the other player's labels keep whatever colour
        // they had.
        if (isP1Leading)
        {
            P1ScoreLabel.color = LeadingColor;
            P1PointsLabel.color = LeadingColor;
        }
        else
        {
            P2ScoreLabel.color = LeadingColor;
            P2PointsLabel.color = LeadingColor;
        }
    }
}
