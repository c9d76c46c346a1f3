/*
 * Shows remaining lives as heart objects plus a number. Whenever the hearts anchor's x indent is
 * moved away from 35, it waits three seconds and then slides the anchor back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Assets.ZenraNo.UI;

public class HeartController : MonoBehaviour
{

    public List<GameObject> hearts;
    public Anchor heartsObject;
    public TextMesh livesCount;
    private float goTime;
    void Awake()
    {
        goTime = 0;
    }

    void Update()
    {
        // goTime of 0 means idle; any indent other than 35 starts a three-second countdown.
        if (goTime == 0 && heartsObject.indent.x != 35) goTime = 3;
        
        if(goTime > 0){
             goTime -= Time.deltaTime;
             if (goTime <= 0)
             {
                 goTime = 0;
                 StartCoroutine(HeartsGo());
             }
         }
    }

    IEnumerator HeartsGo(){
        while (heartsObject.indent.x < 35){
            // Moves the anchor right at 200 units per second. If the indent already exceeds 35,
            // the loop is skipped and the line after it snaps the anchor straight to 35.
            heartsObject.indent = new Vector2(heartsObject.indent.x + Time.deltaTime*200, heartsObject.indent.y);
            yield return null;
        }
        heartsObject.indent = new Vector2(35, heartsObject.indent.y);
    }
    public void setHealth(int health)
    {
        for (int i = 0; i < hearts.Count; i++)
        {
            hearts[i].SetActive(i < health);
        }

        // Above nine lives the count shows "+" in a larger font.
        if (health > 9) {
            livesCount.text = "+";
            livesCount.fontSize = 100;
        } else {
            livesCount.text = health.ToString();
            livesCount.fontSize = 65;
        }
    }
}
