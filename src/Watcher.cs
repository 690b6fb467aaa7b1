/*
 * Shows a frames-per-second readout followed by key:value lines, 100 pixels below the top of the
 * screen. Update averages the per-frame rates and rebuilds the text once per updateInterval. OnGUI
 * only draws the last text built, so values passed to UpdateProperty appear at the next rebuild.
 * Setting alive to false stops sampling, storing and drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Watcher : MonoBehaviour
{
	private float accum=0;
	private int frames=0;
	private float timeleft;
	public float fps;
	public bool alive=true;
	public float updateInterval = 0.5f;
	Dictionary<string,string> properties= new Dictionary<string, string>();
	string text = string.Empty;

	void Awake()
	{
		Master.instance.watcher=this;
	}

	void Start()
	{
		timeleft = updateInterval;
	}
	
	void Update(){

		// A paused game (time scale 0) gives no frame time to sample.
		if (!alive || Time.deltaTime == 0)
		{
			return;
		}

		timeleft -= Time.deltaTime;
		// A deltaTime of 0.02 at time scale 1 adds 50; fps is the mean of these over the
		// interval's frames.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		fps=accum/frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 ) {
			string textLocal=string.Format("{0:F2} FPS",fps);
			foreach(string key in properties.Keys)
			{
				string val=properties[key];
				textLocal+="\n"+key+":"+val;
				
			}
			text=textLocal;

			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}

	public void UpdateProperty(string id, string val)
	{
		if (alive)
		{
			// Each id keeps only its latest value.
			properties[id]=val;
		}
	}

	void OnGUI(){

		if (alive)
		{
			GUILayout.BeginArea(new Rect(0f, 100f,Screen.width, Screen.height));
			GUILayout.Label(text, GUILayout.ExpandWidth (true), GUILayout.ExpandHeight (true));
			GUILayout.EndArea();
		}
	}



}
