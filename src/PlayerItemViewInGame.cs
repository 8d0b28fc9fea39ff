using UnityEngine;

/// <summary>
/// One player's line on the in-game panel: name, score and the best-score mark.
/// </summary>
public class PlayerItemViewInGame : MonoBehaviour
{
    [SerializeField] UILabel lbName;
    [SerializeField] UILabel lbScore;
    [SerializeField] GameObject bestMark;

    public void Refresh(ServerPlayerView player, bool isBest)
    {
        lbName.text = player.user_name;
        lbScore.text = player.score.ToString();
        bestMark.SetActive(isBest);
    }
}
