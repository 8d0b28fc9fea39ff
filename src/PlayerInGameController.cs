/*
 * Shows the current room's players in item views, with the local player first and the top scorer
 * flagged; Setup enables one view per player, then Refresh fills them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInGameController : MonoBehaviour
{
    [SerializeField] List<PlayerItemViewInGame> listItem;
    /// <summary>
    /// Holds up to four players; Refresh writes one slot per room player.
    /// </summary>
    private ServerPlayerView[] players = new ServerPlayerView[4];

    public void Setup()
    {
        if (SingletonMono<AvNetworkManager>.Instance.Room == null)
            return;

        for (int i = 0; i < SingletonMono<AvNetworkManager>.Instance.Room.list_player_view.Count; i++)
        {
            listItem[i].gameObject.SetActive(true);
        }

        Counter.Clear();
    }

    public void Refresh()
    {
        if (SingletonMono<AvNetworkManager>.Instance.Room == null)
            return;

        var count = SingletonMono<AvNetworkManager>.Instance.Room.list_player_view.Count;
        var listPlayers = SingletonMono<AvNetworkManager>.Instance.Room.list_player_view;
        // The local player goes to slot 0 and the others to slots 1, 2, … in room order, e.g. room
        // [A, B(local), C] gives [B, A, C].
        for (int i = 0, index = 1; i < count; i++)
        {
            players[listPlayers[i].sid == SingletonMono<AvNetworkManager>.Instance.SID ? 0 : index++] = listPlayers[i];
        }

        var maxScore = players[0].score;
        var indexMaxScore = 0;
        // Strict less-than keeps the first highest score, so a tie goes to the lower slot,
        // favouring the local player.
        for (int i = 1; i < count; i++)
        {
            if (maxScore < players[i].score)
            {
                maxScore = players[i].score;
                indexMaxScore = i;
            }
        }
        for (int i = 0; i < count; i++)
        {
            listItem[i].Refresh(players[i], i == indexMaxScore);
        }
    }
}
