/*
 * Start looks up the label, the GUI handler and the transform of the tagged Player whose
 * PlayerInput number equals playerNumber, and registers with that player's goal checker. SetScore
 * then uses all three to show the new total and a floating gain near the player.
 */
using UnityEngine;

/// <summary>
/// The scoreboard's score label of one player number. It hands itself to that player's
/// PlayerCheckGoal, which calls SetScore on each basket.
/// </summary>
public class UIHandlerPlayerScore : MonoBehaviour
{
    public int playerNumber;
    public float infoLabelDuration = 1f;

    private UILabel uiLabelScore;
    private InGameGuiHandler inGameGuiHandler;
    private Transform playerTransform;

    void Start()
    {
        uiLabelScore = GetComponent<UILabel>();
        inGameGuiHandler = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<InGameGuiHandler>();

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].GetComponent<PlayerInput>().playerNumber == playerNumber)
            {
                playerTransform = players[i].transform;
                players[i].GetComponent<PlayerCheckGoal>().SetUIHandlerPlayerScore(this);
            }
        }
    }

    public void SetScore(int score, int scoreAmount)
    {
        uiLabelScore.text = score.ToString();
        // For example, a 3-point basket that brings the total to 12 shows "12" and asks for a "+3"
        // label in the player's colour for infoLabelDuration.
        inGameGuiHandler.AddInfoLabel(playerTransform.position, "+" + scoreAmount, CGUtils.GetPlayerColor(playerNumber), infoLabelDuration);
    }
}
