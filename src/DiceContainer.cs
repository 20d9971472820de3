/*
 * Scales the dice sprite's width by 1.6 divided by the screen aspect: 16:10 keeps it unchanged,
 * and 16:9 gives about 0.9.
 */
using UnityEngine;

public class DiceContainer : Assets.Scripts.Game.ObjectContainer
{

	// Use this for initialization
	void Awake ()
    {
        float aspect = (float)Screen.width / Screen.height;
        var scale = entity.GetComponent<tk2dSprite>().scale;
        entity.GetComponent<tk2dSprite>().scale = new Vector3(scale.x * 1.6f / aspect, scale.y, scale.z);
    }
}
