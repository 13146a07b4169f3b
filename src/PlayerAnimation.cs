/*
 * Shows the player skin saved in PlayerPrefs and swaps to a danger sprite while the player
 * overlaps a Death-tagged trigger. FixedUpdate clears the flag, the physics trigger callbacks set
 * it, and the coroutine reads it after each physics step.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimation : MonoBehaviour {

    public Sprite[] regularSprite;
    public Sprite[] regularDanger;
    SpriteRenderer spriteRenderer;

    int spriteIndex;

    private bool isDeathCloseToHappening = false;

    // Use this for initialization
    void Start ()
    {
        // The saved skin ID indexes both sprite arrays, so each needs an entry at that index.
        spriteIndex = PlayerPrefs.GetInt("playerSkinID");
        spriteRenderer = gameObject.transform.root.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = regularSprite[spriteIndex];
        StartCoroutine(LateFixedUpdate());
    }

    void FixedUpdate () {
        isDeathCloseToHappening = false;
    }

    void LateUpdate()
    {
       
    }

    void OnTriggerStay2D (Collider2D other) {
        if(other.gameObject.tag == "Death")
        {
            isDeathCloseToHappening = true;
        }
    }

    void OnTriggerEnter2D (Collider2D other) {

        if(other.gameObject.tag == "Death")
        {
            isDeathCloseToHappening = true;
        }
    }

    IEnumerator LateFixedUpdate()
    {
        while(true) {
 
			// Resuming after WaitForFixedUpdate puts this read after the step's trigger callbacks,
			// so the flag reflects contacts from this step only.
			yield return new WaitForFixedUpdate();

            if(spriteRenderer != null)
            {
                if(isDeathCloseToHappening == true)
                {
                    spriteRenderer.sprite = regularDanger[spriteIndex];
                }
                else
                {
                    spriteRenderer.sprite = regularSprite[spriteIndex];
                }
            }
        }
    }

    public void UpdatePlayerSkin (int skinIndex)
    {
        spriteIndex = skinIndex;
        spriteRenderer.sprite = regularSprite[spriteIndex];
    }
}
