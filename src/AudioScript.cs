/*
 * Plays combat sounds on this object's audio sources. Each frame it also scales this object's own
 * volume and two ambience sources by the main camera's orthographic size.
 */
using UnityEngine;

public class AudioScript : MonoBehaviour {
	public AudioClip[] _audio;
	private ControllerScript1 _cscript;

	public bool _fighting;

	public int i;
	public float _volume;

	// Use this for initialization
	void Start () {
		_cscript = GameObject.Find ("Controller").GetComponent<ControllerScript1> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (_fighting) {
			if(!GetComponent<AudioSource>().isPlaying){
				// Range(0,100) returns 0 to 99, so clip 2 starts with a 1-in-100 chance on each
				// idle frame.
				i = Random.Range(0,100);
				if(i >= 99)
				{	
					Audio(2);
				}
			}
		}
		// With _volume at 1, a size of 5 gives 1.0 and a size of 25 gives 0.
		GetComponent<AudioSource>().volume = 1.25f*_volume-Camera.main.orthographicSize/20;
		GameObject.Find("Ambience").GetComponents<AudioSource>()[0].volume = 0.005f+Camera.main.orthographicSize/200;
		GameObject.Find("Ambience").GetComponents<AudioSource>()[1].volume = 0.25f-Camera.main.orthographicSize/80;
	}

	/// <summary>
	/// Reuses the first idle audio source. When all sources are busy, a new one is added, and
	/// index, which equals the old count, then points at it.
	/// </summary>
	public void Audio(int clip_){
		int index = 0;
		for (index = 0; index < this.GetComponents<AudioSource>().Length; index++) {
			if (!this.GetComponents<AudioSource>()[index].isPlaying){
				break;
			}
		}
		if (index == this.GetComponents<AudioSource>().Length) {
			this.gameObject.AddComponent<AudioSource>();
		}
		this.GetComponents<AudioSource>()[index].clip = _audio[clip_];
		this.GetComponents<AudioSource>()[index].Play();
	}
}
