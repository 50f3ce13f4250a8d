/*
 * Holds one pop-up score entry: its text, icon textures, score, time value and sound clip, all
 * given to the constructor.
 */
using Solmevio.Analytics;
using UnityEngine;
using UnityEngine.UI;


class PopScore
{
    public string text;
    public float score;
    public float time;
	public Texture[] icons;
	public AudioClip fx;

    public PopScore(string text, Texture[] icons , float score, float time, AudioClip fx)
    {
		this.text = text;
		this.score = score;
		this.icons = icons;
        this.time = time;
		this.fx = fx;
	}

}
