/*
 * Runs a title menu that waits for any pad's start press, then lets pads 1 to 4 claim or release
 * four player slots, and loads scene 1 once two or more slots are filled. Update polls the nested
 * ControllerReader once per frame and changes the shared _player and _controller arrays. OnGUI
 * reads those arrays to count players, animate the panels and start the load. FixedUpdate only
 * turns the loading icon, and Audio plays clips on whichever AudioSource is idle. The object
 * survives the scene change, so after launch _notOnMenu stops both Update and menu drawing while
 * OnGUI keeps showing the loading screen.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	private Texture _star, _starShad, _logo, _forside;
	private Texture _board, _frame, _playerFrames, _playerTints;
	private Texture _red, _blue, _purple, _yellow;
	private Texture _p1, _p2, _p3, _p4, _circ, _circShad;
	private Texture _cross, _crossShad, _squa, _squaShad, _tri, _triShad;
	private Texture _battle, _battleShad, _loadIcon;
	/// <summary>
	/// Turns true on the first start press from any pad and is never reset in this class; until
	/// then OnGUI draws only the logo and the blinking prompt.
	/// </summary>
	public bool _start;
	/// <summary>
	/// Recounted by OnGUI on every call from _player[1] to _player[4]; it gates both the battle
	/// banner and the launch.
	/// </summary>
	public  int _players;
	public ControllerReader GP_Read;
	private float _scale = 1.5f;
	/// <summary>
	/// _notOnMenu is set at launch; _selectAll records whether one pad took all four slots with
	/// Select.
	/// </summary>
	public bool _notOnMenu, _selectAll;
	/// <summary>
	/// _bobbing swings between -1 and 1 and _bobbing2 between -10 and 10; they drive the pulsing
	/// alpha, the small bounces and the background drift.
	/// </summary>
	public float _bobbing, _bobbing2;
	/// <summary>
	/// Per-frame steps whose sign flips each time the matching value reaches a bound.
	/// </summary>
	private float _bob = 0.05f, _bob2 = 0.05f;
	/// <summary>
	/// _tempSizeX and _tempSizeY are scratch values reused for sizes and y positions inside OnGUI;
	/// _spin is the loading icon angle in degrees.
	/// </summary>
	private float _tempSizeX, _tempSizeY, _spin = 0;
	/// <summary>
	/// Indexed by slot 1 to 4; index 0 is unused, as in the other 5-long arrays.
	/// </summary>
	public bool[] _player = new bool[5];
	/// <summary>
	/// Indexed by pad 1 to 4 and holding the slot that pad claimed, or 0 for none.
	/// </summary>
	public int[] _controller = new int[5];
	/// <summary>
	/// Animation factors: 0 is the panel slide, 1 to 4 the per-slot label rise, 5 the battle banner
	/// and 6 the logo's y multiplier.
	/// </summary>
	private float[] _slide = new float[7];
	/// <summary>
	/// Clip 0 plays at launch, 1 on start and on a claim, and 2 on a release, so at least three
	/// clips are needed.
	/// </summary>
	public AudioClip[] _audio;
	
	// Use this for initialization
	void Start () {
		// Paths are relative to a Resources folder, and each loaded asset is cast to a texture.
		_star = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press start");
		_loadIcon = (Texture)Resources.Load("Art/Sprites and Textures/UI/Marker/07");
		_starShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press start_shader");
		_logo = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Logo");
		_forside = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Forside");
		_board = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Board");
		_frame = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Frame");
		_playerFrames = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player_frames");
		_playerTints = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player_tints");
		_red = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Red");
		_blue = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Blue");
		_purple = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Purple");
		_yellow = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Yellow");
		_p1 = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player 1");
		_p2 = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player 2");
		_p3 = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player 3");
		_p4 = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Player 4");
		_circ = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press circle");
		_circShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press circle_shader");
		_cross = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press cross");
		_crossShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press cross_shader");
		_squa = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press square");
		_squaShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press square_shader");
		_tri = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press triangle");
		_triShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/Press triangle_shader");
		_battle = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/To Battle!");
		_battleShad = (Texture)Resources.Load("Art/Sprites and Textures/MainMenu/To Battle!_shader");
		
		// Created here, so Update and OnGUI rely on Start having run, which Unity does before the
		// first Update.
		GP_Read = new ControllerReader();
		
		// Slides 1 to 5 are set to 0.75 and 5 is then overridden, so slot labels start at their
		// rest factor, the panel and banner start at 0, and the logo multiplier starts at 1.
		for (int t_ = 1; t_ <= 5; t_++) {
			_slide[t_] = 0.75f;
		}
		_slide[0] = 0;
		_slide[5] = 0;
		_slide[6] = 1;
		for (int t_ = 1; t_ <= 4; t_++) {
			_player[t_] = false;
		}
	}
	void Awake () {
		// Keeps this object, and so its OnGUI, alive when scene 1 loads, letting the loading
		// screen keep drawing.
		DontDestroyOnLoad(transform.gameObject);
	}
	void FixedUpdate () {
		// Advances 2.5 degrees per physics step, 144 steps per turn, and wraps at 360 so the angle
		// stays small.
		_spin += 2.5f;
		if (_spin >= 360) {
			_spin = 0;
		}
	}
	public void Audio (int clip_) {
		// Finds the first idle source; if every source is busy, t ends equal to the count and a
		// new source is added and taken at index t as the last component. With no sources yet, t
		// is 0 and the first one is created. Sources are never removed, so their number grows to
		// the most sounds ever overlapping.
		int t = 0;
		for (t = 0; t < GetComponents<AudioSource>().Length; t++) {
			if (GetComponents<AudioSource>()[t].isPlaying == false) {
				break;	
			}
		}
		if (t == GetComponents<AudioSource>().Length) {
			gameObject.AddComponent<AudioSource>();
		}
		GetComponents<AudioSource>()[t].clip = _audio[clip_];
		GetComponents<AudioSource>()[t].Play();
	}
	// Update is called once per frame
	void Update () {
		// After launch, pads are no longer read and the menu stops animating.
		if (_notOnMenu == true) {return;}
		if (_bobbing >= 1) {
			_bobbing = 1;
			_bob *= -1;
		}
		if (_bobbing <= -1) {
			_bobbing = -1;
			_bob *= -1;
		}
		// The step is scaled by 1.175 - |_bobbing|, so motion slows near the ends: at 0 the step
		// is 0.05875, at 0.9 only 0.01375.
		_bobbing += (1.175f - Mathf.Abs(_bobbing)) * _bob;
		
		if (_bobbing2 >= 10) {
			_bobbing2 = 10;
			_bob2 *= -1;
		}
		if (_bobbing2 <= -10) {
			_bobbing2 = -10;
			_bob2 *= -1;
		}
		// Numerator and denominator are negatives of each other, so the fraction is -1
		// (|_bobbing2| never reaches 10.1). That gives a constant step of 0.025 opposite in sign
		// to _bob2: from 0 it reaches -10 after 400 frames, then turns back.
		_bobbing2 += ((2.525f - Mathf.Abs(_bobbing2)/4) / (Mathf.Abs(_bobbing2)/4 - 2.525f))/2 *_bob2;
	
		// Polled once per frame before any _Down flag is read, since those flags are true only in
		// the frame of the press.
		GP_Read.Update();
		
		// Any pad's start press opens slot selection; the _start check keeps the sound from
		// playing again.
		for (int t_ = 1; t_ <= 4; t_++) {
			if (GP_Read.Start_Down[t_] && _start == false) {
				_start = true;
				Audio(1);
			}
		}
		
	    if (_start == true) { 
			// Slot 1 is claimed with A, 2 with X, 3 with Y and 4 with B, matching the cross,
			// square, triangle and circle prompts drawn for them. A free slot goes to the first
			// pad, in order 1 to 4, that presses its button; the _player check inside the loop
			// stops later pads in the same frame. A taken slot is freed only by the pad holding
			// it.
			if (_player[1] == false) {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.A_Down[t_] && _player[1] == false) {
						// A pad switching slots gives up its old one: if pad 3 holds slot 2 and
						// presses A, _player[2] becomes false, _player[1] true and _controller[3]
						// becomes 1.
						if (_controller[t_] != 0) {
							_player[_controller[t_]] = false;
						}
						_player[1] = true;
						_controller[t_] = 1;
						Audio(1);
					}
				}
			} else {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.A_Down[t_] && _controller[t_] == 1) {
						_player[1] = false;
						_controller[t_] = 0;
						Audio(2);
					}
				}
			}
			
			// Slots 2 to 4 repeat the slot 1 rule with X, Y and B.
			if (_player[2] == false) {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.X_Down[t_] && _player[2] == false) {
						if (_controller[t_] != 0) {
							_player[_controller[t_]] = false;
						}
						_player[2] = true;
						_controller[t_] = 2;
						Audio(1);
					}
				}
			}else {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.X_Down[t_] && _controller[t_] == 2) {
						_player[2] = false;
						_controller[t_] = 0;
						Audio(2);
					}
				}
			}
			
			if (_player[3] == false) {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.Y_Down[t_] && _player[3] == false) {
						if (_controller[t_] != 0) {
							_player[_controller[t_]] = false;
						}
						_player[3] = true;
						_controller[t_] = 3;
						Audio(1);
					}
				}
			}else {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.Y_Down[t_] && _controller[t_] == 3) {
						_player[3] = false;
						_controller[t_] = 0;
						Audio(2);
					}
				}
			}
			
			if (_player[4] == false) {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.B_Down[t_] && _player[4] == false) {
						if (_controller[t_] != 0) {
							_player[_controller[t_]] = false;
						}
						_player[4] = true;
						_controller[t_] = 4;
						Audio(1);
					}
				}
			}else {
				for (int t_ = 1; t_ <= 4; t_++) {
					if (GP_Read.B_Down[t_] && _controller[t_] == 4) {
						_player[4] = false;
						_controller[t_] = 0;
						Audio(2);
					}
				}
			}
			// Select toggles all four slots at once. Turning on writes the pressing pad's number
			// into _controller[1] to [4], entries indexed by pad, so every pad then holds a
			// nonzero entry and any of them can launch; turning off zeroes them. Two pads pressing
			// Select in one frame toggle twice and end with all slots off.
			for (int t_ = 1; t_ <= 4; t_++) {
				if (GP_Read.Select_Down[t_]) {
					if (_selectAll == false) {
						_selectAll = true;
						_player[1] = true;
						_player[2] = true;
						_player[3] = true;
						_player[4] = true;
						_controller[1] = t_;
						_controller[2] = t_;
						_controller[3] = t_;
						_controller[4] = t_;
						Audio(1);
					} else if (_selectAll == true) {
						_selectAll = false;
						_player[1] = false;
						_player[2] = false;
						_player[3] = false;
						_player[4] = false;
						_controller[1] = 0;
						_controller[2] = 0;
						_controller[3] = 0;
						_controller[4] = 0;
						Audio(2);
					}	
				}
			}
		}
	}
	void OnGUI () {
		// Checked before the _notOnMenu return, so the loading screen shows while the async load
		// runs. The GUI matrix turns by _spin about (w/1.05, h/1.1), and a square w/15 wide is
		// centred on that pivot: at 1920x1080 the pivot is (1828.6, 981.8) and the 128 px icon
		// starts at x 1764.6.
		if (Application.isLoadingLevel) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _logo);
			GUIUtility.RotateAroundPivot(_spin, new Vector2(Screen.width/1.05f, Screen.height/1.1f));
			GUI.DrawTexture(new Rect(Screen.width/1.05f - Screen.width/(15*2f), Screen.height/1.1f  - Screen.width/(15*2f), Screen.width/15f, Screen.width/15f), _loadIcon);
			GUIUtility.RotateAroundPivot(180, new Vector2(Screen.width/1.05f, Screen.height/1.1f));
		}
		if (_notOnMenu == true) { return; }
		// The background is four times the screen; |_bobbing2|/40 shifts x by 0 to 0.25w and
		// _bobbing2/40 shifts y by up to ±0.25h, so at _bobbing2 = -10 and 1080 height its top
		// sits at -1242 - 270 = -1512.
		GUI.DrawTexture(new Rect(-Screen.width*1.75f + Screen.width*(Mathf.Abs(_bobbing2)/40), -Screen.height*1.15f + Screen.height*_bobbing2/40, Screen.width*4, Screen.height*4), _forside);
		_tempSizeX = Screen.width/1.25f;
		_tempSizeY = Screen.height/1.35f;
		// OnGUI can run several times per frame, once per GUI event, so every slide increment here
		// advances per call, not per frame. _slide[6] grows by 0.105 until it passes 10.
		if (_start == true && _slide[6] <= 10) {
			_slide[6] += 0.105f;
		}
		// The y base h/4 - h/2.7 is negative (-130 px at 1080 height), so a growing multiplier
		// lifts the logo off the top, to -1300 px at 10.
		GUI.DrawTexture(new Rect(Screen.width/2f - _tempSizeX/2, (Screen.height/4f - _tempSizeY/2)*_slide[6], _tempSizeX, _tempSizeY), _logo);
		// Before start, the prompt fades with |_bobbing| and rises by up to h/80; GUI.color is
		// restored so later draws are not tinted, and the return skips the panel.
		if (_start == false) {
			GUI.color = new Color(1, 1, 1, Mathf.Abs(_bobbing));
			_tempSizeX = Screen.width/(7.5f);
			_tempSizeY = Screen.height/(20f);
			GUI.DrawTexture(new Rect(Screen.width/2f - _tempSizeX/2, Screen.height/1.1f - _tempSizeY/2 - Screen.height/80f*Mathf.Abs(_bobbing), _tempSizeX, _tempSizeY), _star);
			GUI.color = new Color(1, 1, 1, 1);
			return;
	    } else {
			// Counts claimed slots. A claimed slot's label factor climbs from 0.75 to 1 in steps
			// of 0.01, about 25 calls, and snaps back to 0.75 on release so the label rises again
			// on the next claim.
			_players = 0;
			if (_player[1] == true) {
				_players += 1;
				if (_slide[1] < 1) {
					_slide[1] += 0.01f;
				}
			} else {
				_slide[1] = 0.75f;
			}
			if (_player[2] == true) {
				_players += 1;
				if (_slide[2] < 1) {
					_slide[2] += 0.01f;
				}
			} else {
				_slide[2] = 0.75f;
			}
			if (_player[3] == true) {
				_players += 1;
				if (_slide[3] < 1) {
					_slide[3] += 0.01f;
				}
			} else {
				_slide[3] = 0.75f;
			}
			if (_player[4] == true) {
				_players += 1;
				if (_slide[4] < 1) {
					_slide[4] += 0.01f;
				}
			} else {
				_slide[4] = 0.75f;
			}
			for (int t_ = 1; t_ <= 4; t_++) {
				// Launch needs two or more slots and a start press from a pad with a nonzero
				// _controller entry. It loads build scene 1 asynchronously and sets _notOnMenu,
				// which stops Update and later menu drawing; the rest of this call still draws.
				if (_players >= 2 && GP_Read.Start_Down[t_] == true && _controller[t_] != 0) {
					Application.LoadLevelAsync(1);
					_notOnMenu = true;
					Audio(0);
				}
			}
			// The panel slides from 0 to 1 in 40 calls; each panel element's y is the screen
			// height minus an offset times this factor, so all of them rise together from the
			// bottom.
			if (_slide[0] < 1) {
				_slide[0] += 0.025f;
			}
			
			// Draw order sets layering: frame, board, colour fills for claimed slots, tints and
			// frames, then prompts and labels on top. _scale enlarges widths and heights, not
			// positions.
			GUI.DrawTexture(new Rect(Screen.width/40.5f, Screen.height - Screen.height/1.25f*_slide[0] + Screen.height/40f*-_bobbing/8, Screen.width/1.57f*_scale, Screen.height/1.7f*_scale), _frame);
			GUI.DrawTexture(new Rect(Screen.width/30f, Screen.height - Screen.height/1.2857f*_slide[0] ,Screen.width/1.6f*_scale, Screen.height/1.75f*_scale), _board);
			_tempSizeY = Screen.height - Screen.height/1.58f*_slide[0];
			if (_player[1] == true) {GUI.DrawTexture(new Rect(Screen.width/8.95f, _tempSizeY, Screen.width/11.2f*_scale, Screen.height/5.65f*_scale), _red);}
			if (_player[2] == true) {GUI.DrawTexture(new Rect(Screen.width/3.075f, _tempSizeY, Screen.width/11.2f*_scale, Screen.height/5.65f*_scale), _blue);}
			if (_player[3] == true) {GUI.DrawTexture(new Rect(Screen.width/1.875f, _tempSizeY, Screen.width/11.2f*_scale, Screen.height/5.65f*_scale), _purple);}
			if (_player[4] == true) {GUI.DrawTexture(new Rect(Screen.width/1.3385f, _tempSizeY, Screen.width/11.2f*_scale, Screen.height/5.65f*_scale), _yellow);}
			GUI.DrawTexture(new Rect(Screen.width/8.8f, Screen.height - Screen.height/1.5714f*_slide[0] ,Screen.width/1.9595f*_scale, Screen.height/5.5f*_scale),_playerTints);
			GUI.DrawTexture(new Rect(Screen.width/11f, Screen.height - Screen.height/1.5f*_slide[0] ,Screen.width/1.85f*_scale, Screen.height/4.5f*_scale),_playerFrames);
			_tempSizeY = Screen.height - Screen.height/3.24719f*_slide[0];	
			// Each unclaimed slot shows a fixed shadow under a button that bobs by h/55 *
			// _bobbing/5; the x positions w/6.4, w/2.725, w/1.735 and w/1.265 match the labels
			// below.
			if (_player[1] == false) {GUI.DrawTexture(new Rect(Screen.width/6.4f, _tempSizeY, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _crossShad);}
			if (_player[2] == false) {GUI.DrawTexture(new Rect(Screen.width/2.725f, _tempSizeY, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _squaShad);}
			if (_player[3] == false) {GUI.DrawTexture(new Rect(Screen.width/1.735f, _tempSizeY, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _triShad);}
			if (_player[4] == false) {GUI.DrawTexture(new Rect(Screen.width/1.265f, _tempSizeY, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _circShad);}
			_tempSizeY = Screen.height - Screen.height/3.10526f*_slide[0];
			if (_player[1] == false) {GUI.DrawTexture(new Rect(Screen.width/6.4f, _tempSizeY - Screen.height/(55.0f)*_bobbing/5, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _cross);}
			if (_player[2] == false) {GUI.DrawTexture(new Rect(Screen.width/2.725f, _tempSizeY - Screen.height/(55.0f)*_bobbing/5, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _squa);}
			if (_player[3] == false) {GUI.DrawTexture(new Rect(Screen.width/1.735f, _tempSizeY - Screen.height/(55.0f)*_bobbing/5, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _tri);}
			if (_player[4] == false) {GUI.DrawTexture(new Rect(Screen.width/1.265f, _tempSizeY - Screen.height/(55.0f)*_bobbing/5, Screen.width/(35.0f)*_scale, Screen.height/(55.0f)*_scale), _circ);}
			// A label's y uses both the panel and the slot factor: with the panel fully in, the
			// label sits 0.235h above the bottom at factor 0.75 and rises to 0.313h at 1.
			_tempSizeY = Screen.height - (Screen.height/3.19326f)*_slide[0]*_slide[1];
			if (_player[1] == true) {GUI.DrawTexture(new Rect(Screen.width/6.4f, _tempSizeY, Screen.width/(30.0f)*_scale, Screen.height/(45.0f)*_scale), _p1);}
			_tempSizeY = Screen.height - (Screen.height/3.19326f)*_slide[0]*_slide[2];
			if (_player[2] == true) {GUI.DrawTexture(new Rect(Screen.width/2.725f, _tempSizeY, Screen.width/(30.0f)*_scale, Screen.height/(45.0f)*_scale), _p2);}
			_tempSizeY = Screen.height - (Screen.height/3.19326f)*_slide[0]*_slide[3];
			if (_player[3] == true) {GUI.DrawTexture(new Rect(Screen.width/1.735f, _tempSizeY, Screen.width/(30.0f)*_scale, Screen.height/(45.0f)*_scale), _p3);}
			_tempSizeY = Screen.height - (Screen.height/3.19326f)*_slide[0]*_slide[4];
			if (_player[4] == true) {GUI.DrawTexture(new Rect(Screen.width/1.265f, _tempSizeY, Screen.width/(30.0f)*_scale, Screen.height/(45.0f)*_scale), _p4);}
			// The banner slides in over 40 calls while two or more slots are claimed and resets to
			// 0 below that, so it slides in again; the shadow stays fixed while the banner bobs
			// above it.
			if (_players >= 2) {
				if (_slide[5] < 1) {
					_slide[5] += 0.025f;
				}
				GUI.DrawTexture(new Rect(Screen.width/2.9f, Screen.height - (Screen.height/5.2553f)*_slide[5], Screen.width/5f*_scale, Screen.height/15f*_scale), _battleShad);
				GUI.DrawTexture(new Rect(Screen.width/2.9f, Screen.height - (Screen.height/4.44828f)*_slide[5] - Screen.height/15f*_bobbing/10, Screen.width/5f*_scale, Screen.height/15f*_scale), _battle);
			} else {
				_slide[5] = 0;
			}
		}
	}
	/// <summary>
	/// A plain class that polls Unity's Input for pads 1 to 4, building each axis and button name
	/// with the pad number as suffix; those names must exist in the project's input settings or
	/// Input throws.
	/// </summary>
	public class ControllerReader {
		public Vector2[] L_Stick = new Vector2[5];
		public Vector2[] R_Stick = new Vector2[5];
		public Vector2[] Dpad = new Vector2[5];
		public Vector2[] Triggers = new Vector2[5];
		/// <summary>
		/// Held flags are true on every frame the button is down, while the _Down flags below are
		/// true only in the frame it was pressed.
		/// </summary>
		public bool[] A = new bool[5];	//Bottom	
		public bool[] B = new bool[5];	//Right
		public bool[] X = new bool[5];	//Left
		public bool[] Y = new bool[5];	//Top
		public bool[] L1 = new bool[5];	//Left	Top	
		public bool[] R1 = new bool[5];	//Right	Top
		public bool[] L3 = new bool[5];	//Left	Joystick
		public bool[] R3 = new bool[5];	//Right	Joystick
		public bool[] Start = new bool[5];		//Menu
		public bool[] Select = new bool[5];		//Return
		
		public bool[] A_Down = new bool[5];	//Bottom	
		public bool[] B_Down = new bool[5];	//Right
		public bool[] X_Down = new bool[5];	//Left
		public bool[] Y_Down = new bool[5];	//Top
		public bool[] L1_Down = new bool[5];	//Left	Top	
		public bool[] R1_Down = new bool[5];	//Right	Top
		public bool[] L3_Down = new bool[5];	//Left	Joystick
		public bool[] R3_Down = new bool[5];	//Right	Joystick
		public bool[] Start_Down = new bool[5];		//Menu
		public bool[] Select_Down = new bool[5];		//Return
		
		/// <summary>
		/// Must run once per frame from a MonoBehaviour's Update, since GetButtonDown is tied to
		/// the frame; Select is read from the "Back_" buttons.
		/// </summary>
		public void Update() {
			for (int t_ = 1; t_ <= 4; t_++) {
				L_Stick[t_] = new Vector2(Input.GetAxis("L_XAxis_" + t_), Input.GetAxis("L_YAxis_" + t_));
				R_Stick[t_] = new Vector2(Input.GetAxis("R_XAxis_" + t_), Input.GetAxis("R_YAxis_" + t_));
				Triggers[t_] = new Vector2(Input.GetAxis("TriggersL_" + t_), Input.GetAxis("TriggersR_" + t_));
				Dpad[t_] = new Vector2(Input.GetAxis("DPad_XAxis_" + t_), Input.GetAxis("DPad_YAxis_" + t_));
				
				A[t_] = Input.GetButton("A_" + t_);
				B[t_] = Input.GetButton("B_" + t_);
				X[t_] = Input.GetButton("X_" + t_);
				Y[t_] = Input.GetButton("Y_" + t_);
				L1[t_] = Input.GetButton("LB_" + t_);
				R1[t_] = Input.GetButton("RB_" + t_);
				L3[t_] = Input.GetButton("LS_" + t_);
				R3[t_] = Input.GetButton("RS_" + t_);
				Select[t_] = Input.GetButton("Back_" + t_);
				Start[t_] = Input.GetButton("Start_" + t_);
				
				A_Down[t_] = Input.GetButtonDown("A_" + t_);
				B_Down[t_] = Input.GetButtonDown("B_" + t_);
				X_Down[t_] = Input.GetButtonDown("X_" + t_);
				Y_Down[t_] = Input.GetButtonDown("Y_" + t_);
				L1_Down[t_] = Input.GetButtonDown("LB_" + t_);
				R1_Down[t_] = Input.GetButtonDown("RB_" + t_);
				L3_Down[t_] = Input.GetButtonDown("LS_" + t_);
				R3_Down[t_] = Input.GetButtonDown("RS_" + t_);
				Select_Down[t_] = Input.GetButtonDown("Back_" + t_);
				Start_Down[t_] = Input.GetButtonDown("Start_" + t_);

			}
		}
		/// <summary>
		/// Clears only the press flags for pads 1 to 4, leaving held states and axes as they are;
		/// the next Update overwrites all of them anyway.
		/// </summary>
		public void Zero() {
			for (int t_ = 1; t_ <= 4; t_++) {
				A_Down[t_] = false;
				B_Down[t_] = false;
				X_Down[t_] = false;
				Y_Down[t_] = false;
				L1_Down[t_] = false;
				R1_Down[t_] = false;
				R3_Down[t_] = false;
				L3_Down[t_] = false;
				Start_Down[t_] = false;
				Select_Down[t_] = false;
			}
		}
	}
}
