using UnityEngine;

/// <summary>
/// A row of a leaderboard panel: a player's place, name, time and picture.
/// </summary>
public class UILeaderboardEntry : MonoBehaviour
{
    [SerializeField] private UILabel rankLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private FormattedTimeDisplay scoreDisplay;
    [SerializeField] private UITexture pictureTexture;

    public void SetProperties(int rank, string name, float score, Texture2D picture)
    {
        rankLabel.text = new UnlocalizedStringItem(rank.ToString());
        nameLabel.text = new UnlocalizedStringItem(name);
        scoreDisplay.Display(score);
        pictureTexture.mainTexture = picture;
    }
}
