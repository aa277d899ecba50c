/*
 * Each frame shows an open or closed lock sprite on this object, depending on whether the game
 * manager reports mode as unlocked.
 */
using UnityEngine;
 
public class LockMode : MonoBehaviour 
{
    public GameManager.GameModes mode;

    void OnEnable()
    {
    }

    void Update()
    {
        UISprite sprite = (UISprite)gameObject.GetComponent(typeof(UISprite));
        if(SingletonBehaviour<GameManager>.instance.IsModeUnlocked(mode))
        {
            sprite.spriteName = "Lock-OPEN";
        }
        else
        {
            sprite.spriteName = "Lock";
        }
    }
}
