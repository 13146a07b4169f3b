/*
 * In modes other than normal, tints the background sprite with the color for this player's
 * PlayerInput number; in normal mode the component removes itself.
 */
using UnityEngine;

public class PlayerSetBGColor : MonoBehaviour {

	[Header("Sprites")]
    public SpriteRenderer spriteRendererBG;

    // Use this for initialization
    void Start ()
    {
        if(GameGlobals.gameMode == GameModes.normal)
        {
            Destroy(this);
            return;
        }

        int playerNumber = GetComponent<PlayerInput>().playerNumber;
        spriteRendererBG.color = CGUtils.GetPlayerColor(playerNumber);
    }
}
