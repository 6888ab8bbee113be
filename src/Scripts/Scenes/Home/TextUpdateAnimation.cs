/*
 * Reveals a string on the attached Text like a typewriter, one more character every sceondPerChar
 * seconds of unscaled time, then calls an optional callback. StartEffect arms it and Update
 * advances it. OnEnable clears the text, so disabling and re-enabling the object cancels a running
 * effect without calling the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TextUpdateAnimation : MonoBehaviour {

    public float sceondPerChar = 0.1f;

    private string words;
    private bool isActive;

    private float timer;

    private Text myText;
    private int currentPos;

    private System.Action didDissmissAction;

    void OnEnable()
    {
        isActive = false;
        myText = GetComponent<Text>();
        myText.text = string.Empty;
    }

	void Start () {
        timer = 0;
	}
	
	void Update () {
        OnStartWriter();
    }

    public void StartEffect(string textToDisplay, System.Action dismissCallback = null){
        words = textToDisplay;
        didDissmissAction = dismissCallback;
        timer = 0;
        currentPos = 0;
        isActive = true;
    }

    private void OnStartWriter(){
        if (isActive){
            timer += Time.unscaledDeltaTime;
            // At most one character is added per frame, and time beyond the interval is dropped
            // when the timer resets.
            if (timer >= sceondPerChar){
                timer = 0;
                currentPos++;
                // For example, "Hi" at 0.1 s per character shows "H" after 0.1 s and "Hi" after
                // 0.2 s, then finishes. An empty string finishes after one interval.
                myText.text = words.Substring(0, Math.Min(currentPos, words.Length));
                if (currentPos >= words.Length){
                    this.OnFinish();
                }
            }
        }
    }

    private void OnFinish()
    {
        isActive = false;
        timer = 0;
        currentPos = 0;
        myText.text = words;
        if (didDissmissAction != null)
        {
            didDissmissAction();
        }
    }
}
