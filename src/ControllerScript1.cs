/*
 * Sets up the battle from the main menu's player choices, then drives it each frame through
 * BeginUpdate (cloud drift and fade), UpdateBattle (stage changes, turn order, knockouts) and
 * EndUpdate (return to menu). Start must run LoadResources before LoadPlayers, because the
 * prefabs, markers and formation text are handed to each battalion, and InitializeFuntions must
 * create GP_Read before it is passed in. A single ControllerReader is shared, and it is pointed at
 * each player's pad in turn before that player's battalions are updated. speedSorted holds the
 * planning order as (speed, player index, battalion position) triples and is rebuilt at the start of
 * every planning phase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/*
 * Shared enums for stance, battle stage and unit type, plus a delegate.
 */

public enum BattleStance{Defensive, Attack, Move}
public delegate void TroopUpdate();
public enum BattleStage{Planning, Action} 
public enum UnitType{Soldier, Archer}


public class Player
{
	/// <summary>
	/// Slot number 0–3, taken from the menu slot 1–4 minus one; UpdateBattle uses it to index
	/// _Players, _lost, _teamCount and _win.
	/// </summary>
	public int ID;
	public int _ControllerID;
	/// <summary>
	/// Counts the battalions handed out, so soldiers get positions 0 and 1 and archers 2 and 3 in
	/// _Batalions.
	/// </summary>
	public int IDBat  = 0;

	public List<Batalion> _Batalions = new List<Batalion>();

}

/// <summary>
/// Plain pair of ints whose meaning depends on the caller; SortList stores player index in intX and
/// battalion position in intY.
/// </summary>
public class int2d
{
	public  int 	intX;
	public  int 	intY;
}

public class int3d
{
	public  int 	intX;
	public  int 	intY;
	public  int		intZ;
}

public class ControllerScript1 : MonoBehaviour 
{
	
	public GameObject 
		testMarker,
		SoldierBlue,
		ArcherBlue,
		SoldierRed,
		ArcherRed,
		SoldierPurple,
		ArcherPurple,
		SoldierYellow,
		ArcherYellow;
	
	public int
		player;

	public int
		players = 4;
	
	public List<Player> _Players = new List<Player>() ;
	
	public String[]	formations = new string[4];
	
	/// <summary>
	/// Running battalion number shared by all players, starting at 1024 and incremented once per
	/// battalion created.
	/// </summary>
	private int	idList = 1024;
	
	/// <summary>
	/// After UpdateOrder, intX is the speed bucket, intY the player index in _Players and intZ the battalion
	/// position within that player's list.
	/// </summary>
	public List<int3d> speedSorted = new List<int3d>();
	
	public  BattleStage currentBattleStage;
	private BattleStage prevBattleStage;
	
	/// <summary>
	/// battleStart is the moment the current timed phase began; battletime and planningTime are
	/// durations in seconds measured against Time.realtimeSinceStartup.
	/// </summary>
	public float 	battleStart, battletime = 10, planningTime = 10;
	private Sprite troopShadow;
	private Sprite _cursorLine;
	
	private GameObject go;
	private SpriteRenderer sprRend;
	private ControllerReader GP_Read;
	

	public List<GameObject> _clouds		= new List<GameObject>();
	private float	updateInterval		= 0.5f;
	private double	lastInterval; 
	private int		frames; 
	private float	fps;
	/// <summary>
	/// Index into speedSorted of the battalion that last had the planning turn, used to detect when
	/// the turn passes and the timer restarts.
	/// </summary>
	private int		prevFirstPlayer;
	/// <summary>
	/// Cloud opacity from 0 (clear) to 1 (white), raised while any player holds Y.
	/// </summary>
	private float	worldFade;

	void Start()
	{
		battleStart 	= Time.realtimeSinceStartup;
		
		lastInterval	= Time.realtimeSinceStartup;
		LoadResources();
		InitializeFuntions();

		LoadPlayers();
		
		UpdateOrder();

		_lost[0] = false;
		_lost[1] = false;
		_lost[2] = false;
		_lost[3] = false;
		// _lost has five slots, and all of them are cleared.
		_lost[4] = false;
	}
	/// <summary>
	/// Filled in OnGUI with the number of objects tagged "team" plus the loop index, and read in
	/// UpdateBattle to knock out players.
	/// </summary>
	public int[] _teamCount = new int[9];

	/// <summary>
	/// Stays true until the first action phase ends; until then knockouts and forced planning
	/// confirms are skipped.
	/// </summary>
	public bool _round1 = true;

	public bool[] _lost = new bool[5];
	public int 	  _winner = -1;
	public Texture[] _win = new Texture[4];
	void OnGUI ()
	{
		// Recounted on every GUI event, so UpdateBattle reads counts that can be one event old.
		for (int i = 0; i < _Players.Count(); i++)
		{
			_teamCount[_Players[i].ID] = 0;
			_teamCount[_Players[i].ID] =
			GameObject.FindGameObjectsWithTag(("team" + _Players[i].ID.ToString())).Length;
		}
		if(_winner != -1)
		{
			float _WinWidth = Screen.width;
			float _WinHeight = Screen.height/4.5f;
			foreach(Player p in _Players)
			{
				if(_winner == p.ID)
				{
					// Draws the banner across the full screen width and 1/4.5 of its height,
					// centred; the texture is chosen by player ID.
					UnityEngine.GUI.DrawTexture(new Rect(Screen.width/2f - _WinWidth/2, Screen.height/2f - _WinHeight/2, _WinWidth, _WinHeight), _win[p.ID]);
				}
			}
		}
	}
	

	public  int 	_curPlayer,
					_curBat;
	
	private void tempVars()
	{

		GP_Read.ControllerID = 2;
		
	}
	
	private void InitializeFuntions()
	{

		GameObject _BG 				= GameObject.Find ("Bakgrunn");
		SpriteRenderer BG_Sprite	= _BG.GetComponent<SpriteRenderer> ();
		Sprite[] _cloudSprites 		= Resources.LoadAll<Sprite> ( "Art/Environment/Sprites/Skyer");
		
		// The random bound is drawn again on every check, so the loop always makes at least 5
		// clouds and stops by 9 at most, since Range(5,10) returns 5–9.
		for (int i = 0; i < UnityEngine.Random.Range (5, 10); i++)
		{
			GameObject _cloud = new GameObject ();
				_cloud.gameObject.AddComponent<SpriteRenderer>().sprite = _cloudSprites[UnityEngine.Random.Range (0, _cloudSprites.Length)];
				// Clouds start fully transparent; BeginUpdate fades them in through worldFade.
				_cloud.GetComponent<SpriteRenderer>().color = Color.clear;
				_cloud.transform.eulerAngles = new Vector3( 90, 0, 0);
				_cloud.transform.localScale  = new Vector3 (UnityEngine.Random.Range(6f, 8f), UnityEngine.Random.Range(6f, 8f), UnityEngine.Random.Range(6f, 8f));
				// Picks a screen point up to three background widths and one background height in
				// pixels from the origin, then maps it into the world.
				_cloud.transform.position	 = Camera.main.ScreenToWorldPoint (new Vector3 ( 
																					UnityEngine.Random.Range (-(BG_Sprite.sprite.rect.width * 3) , (BG_Sprite.sprite.rect.width * 3)), 
																					UnityEngine.Random.Range (-(BG_Sprite.sprite.rect.height), (BG_Sprite.sprite.rect.height)),
																					0));
			// Places clouds on a fixed height of 8 and pulls x and z towards the centre by factors
			// 5 and 6.
			_cloud.transform.position		 = new Vector3( _cloud.transform.position.x/5, 8, _cloud.transform.position.z/6);

			_clouds.Add (_cloud);

		}

		// Created here so LoadPlayers can pass the same reader to every battalion.
		GP_Read		= new ControllerReader ();
	}
	
	private void LoadResources()
	{
		//Troop resources
		ArcherBlue			= Resources.Load<GameObject>("AI/Archer");
		SoldierBlue			= Resources.Load<GameObject>("AI/Soldier");
		ArcherRed			= Resources.Load<GameObject>("AI/ArcherRed");
		SoldierRed			= Resources.Load<GameObject>("AI/SoldierRed");
		ArcherPurple		= Resources.Load<GameObject>("AI/ArcherPurple");
		SoldierPurple		= Resources.Load<GameObject>("AI/SoldierPurple");
		ArcherYellow		= Resources.Load<GameObject>("AI/ArcherYellow");
		SoldierYellow		= Resources.Load<GameObject>("AI/SoldierYellow");

		//END------------------

		//Win Textures
		_win[0]				= Resources.Load<Texture> ("Art/Sprites and Textures/UI/Player1win");
		_win[1]				= Resources.Load<Texture> ("Art/Sprites and Textures/UI/Player2win");
		_win[2]				= Resources.Load<Texture> ("Art/Sprites and Textures/UI/Player3win");
		_win[3]				= Resources.Load<Texture> ("Art/Sprites and Textures/UI/Player4win");

		troopShadow			= Resources.Load<Sprite> ("Art/Sprites and Textures/UI/Marker/Marker1");
		//END------------------

		//Test Markers
		testMarker			= Resources.Load<GameObject> ("Art/Sprites and Textures/UI/Marker/Marker");
		_cursorLine			= Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Line");
		//END------------------	
		//Positions
		formations [0]		= Resources.Load<TextAsset> ("TroopPositions/Sircle").text;
	}
	
	private void LoadPlayers()
	{
		// Menu slots are indexed 1–4 and _controller maps each pad to its slot (with Select all, every
		// entry holds the one pad), while the players built here get IDs 0–3.
		MainMenuScript _playerAm =  GameObject.Find("Main Menu").GetComponent<MainMenuScript>();
		float _zDistance = 17;

		//Hvis player 1 er aktiv
		if(_playerAm._player[1])
		{
			Player _player 	= new Player();
			_player._ControllerID = _playerAm._selectAll ? _playerAm._controller[1] : Array.IndexOf(_playerAm._controller, 1);
			_player.ID		= 0;
			//Soldiers
			Batalion[] 	soldiers = new Batalion[2];
			
			for(int i = 0; i < soldiers.Length; i++)
			{
				soldiers[i]	= new Batalion();
				// Player 1's soldiers stand at x −6 and −3, z 16, with archers behind them at z
				// 19; the colour components are 0–255 values divided down to 0–1.
				soldiers[i].Initialize(25, UnitType.Soldier,  2, testMarker, new Vector3((i * 3) + -6, 0, (0 + _zDistance - 1)), GP_Read, formations[0], 2, 15, SoldierRed, new Vector4(218f/255f, 57f/255f, 21f/255f, 1), idList, _player.IDBat, _player.ID,_cursorLine, troopShadow);
				idList++;
				_player.IDBat++;
			}
			
			_player._Batalions.AddRange(soldiers.ToList());
			//=========
			
			//Archers
			Batalion[] 	archs = new Batalion[2];
			
			for(int i = 0; i < archs.Length; i++)
			{
				archs[i]	= new Batalion();
				archs[i].Initialize(25, UnitType.Archer,  1, testMarker, new Vector3((i * 3) + -6, 0, (0 + _zDistance + 2)), GP_Read, formations[0],  2, 15, ArcherRed, new Vector4(218f/255f, 57f/255f, 21f/255f, 1), idList, _player.IDBat, _player.ID, _cursorLine, troopShadow);
				idList++;
				_player.IDBat++;
			}
			
			_player._Batalions.AddRange(archs.ToList());
			
			_Players.Add(_player);
		}

		//Hvis player 2 er aktiv
		if(_playerAm._player[2])
		{
			Player _player2 	= new Player();
			_player2._ControllerID = _playerAm._selectAll ? _playerAm._controller[2] : Array.IndexOf(_playerAm._controller, 2);
			_player2.ID		= 1;
			//Soldiers
			Batalion[] 	soldiers2 = new Batalion[2];
			
			for(int i = 0; i < soldiers2.Length; i++)
			{
				soldiers2[i]	= new Batalion();
				// Player 2 mirrors player 1 on the other side: soldiers at x 6 and 9, z −14, and
				// archers at z −17.
				soldiers2[i].Initialize(25, UnitType.Soldier,  2, testMarker, new Vector3((i * 3) + 6, 0, (0 - _zDistance + 3)), GP_Read, formations[0],  2, 15, SoldierBlue, new Vector4(32f/255f, 114f/255f, 208f/255f, 1), idList, _player2.IDBat, _player2.ID, _cursorLine, troopShadow);
				idList++;
				_player2.IDBat++;
			}
			_player2._Batalions.AddRange(soldiers2.ToList());
			
			//=========
			
			//Archers
			Batalion[] 	archs2 = new Batalion[2];
			
			for(int i = 0; i < archs2.Length; i++)
			{
				archs2[i]	= new Batalion();
				archs2[i].Initialize(25, UnitType.Archer,  1, testMarker, new Vector3((i * 3) + 6, 0, (0 - _zDistance)), GP_Read, formations[0],  2, 15, ArcherBlue, new Vector4(32f/255f, 114f/255f, 208f/255f, 1), idList, _player2.IDBat, _player2.ID, _cursorLine, troopShadow);
				idList++;
				_player2.IDBat++;
			}
			
			_player2._Batalions.AddRange(archs2.ToList());
			
			_Players.Add(_player2);
		}
		
		//Hvis player 3 er aktiv
		if(_playerAm._player[3])
		{
			
			Player _player3 	= new Player();
			_player3._ControllerID = _playerAm._selectAll ? _playerAm._controller[3] : Array.IndexOf(_playerAm._controller, 3);
			_player3.ID		= 2;
			//Soldiers
			Batalion[] 	soldiers3 = new Batalion[2];
			
			for(int i = 0; i < soldiers3.Length; i++)
			{
				soldiers3[i]	= new Batalion();
				// Player 3 is placed on the +x side: soldiers at x 22 and archers at x 25, both at
				// z 3 and 6.
				soldiers3[i].Initialize(25, UnitType.Soldier,  2, testMarker, new Vector3((0 + _zDistance + 5), 0, (i * 3) + 3), GP_Read, formations[0],  2, 15, SoldierPurple, new Vector4(98f/255f, 0, 98f/255f, 1), idList, _player3.IDBat, _player3.ID,_cursorLine, troopShadow);
				idList++;
				_player3.IDBat++;
			}
			
			_player3._Batalions.AddRange(soldiers3.ToList());
			//=========
			
			//Archers
			Batalion[] 	archs3 = new Batalion[2];
			
			for(int i = 0; i < archs3.Length; i++)
			{
				archs3[i]	= new Batalion();
				archs3[i].Initialize(25, UnitType.Archer,  1, testMarker, new Vector3((0 + _zDistance + 8), 0, (i * 3) + 3), GP_Read, formations[0], 2, 15, ArcherPurple, new Vector4(98f/255f, 0, 98f/255f, 1), idList, _player3.IDBat, _player3.ID, _cursorLine, troopShadow);
				idList++;
				_player3.IDBat++;
			}
			
			_player3._Batalions.AddRange(archs3.ToList());
		
			_Players.Add(_player3);
		}
		
				//Hvis player 4 er aktiv
		if(_playerAm._player[4])
		{
			Player _player4 	= new Player();
			_player4._ControllerID = _playerAm._selectAll ? _playerAm._controller[4] : Array.IndexOf(_playerAm._controller, 4);
			_player4.ID		= 3;
			//Soldiers
			Batalion[] 	soldiers4 = new Batalion[2];
			
			for(int i = 0; i < soldiers4.Length; i++)
			{
				soldiers4[i]	= new Batalion();
				// Player 4 is placed on the −x side: soldiers at x −24 and archers at x −26, both
				// at z −3 and 0.
				soldiers4[i].Initialize(25, UnitType.Soldier,  2, testMarker, new Vector3(-(0 + _zDistance + 7), 0, (i * 3) - 3), GP_Read, formations[0], 2, 15, SoldierYellow, Color.yellow, idList, _player4.IDBat, _player4.ID, _cursorLine, troopShadow);
				idList++;
				_player4.IDBat++;
			}
			
			_player4._Batalions.AddRange(soldiers4.ToList());
			//=========
			
			//Archers
			Batalion[] 	archs4 = new Batalion[2];
			
			for(int i = 0; i < archs4.Length; i++)
			{
				archs4[i]	= new Batalion();
				archs4[i].Initialize(25, UnitType.Archer,  1, testMarker,new Vector3(-(0 + _zDistance + 9), 0, (i * 3) - 3), GP_Read, formations[0], 2, 15, ArcherYellow, Color.yellow, idList, _player4.IDBat, _player4.ID, _cursorLine, troopShadow);
				idList++;
				_player4.IDBat++;
			}
			
			_player4._Batalions.AddRange(archs4.ToList());
		
			_Players.Add(_player4);
		}
	}
	
	private void Update()
	{
		frames++; 
		float timeNow = Time.realtimeSinceStartup; 
		// Averages over windows of at least 0.5 s; for example, 31 frames in 0.52 s gives about
		// 59.6 fps.
		if (timeNow > lastInterval + updateInterval)
		{ 
			fps = frames /(float)(timeNow - lastInterval);
			frames = 0; 
			lastInterval = timeNow;

		}
		
		// Order matters: BeginUpdate and UpdateBattle reuse GP_Read for other pads, and EndUpdate
		// then repoints it at controller 1 for the menu check.
		BeginUpdate ();
		UpdateBattle ();
		EndUpdate();
	}
	private void   BeginUpdate()
	{
		//Check if any players are accepting
		bool _accept = false;
		for(int i = 0; i < _Players.Count(); i++)
			{

				////////////Get Controller reads
				GP_Read.ControllerID = _Players[i]._ControllerID;
				GP_Read.Update();
				
				// Uses the held flag, so the clouds stay visible only while Y is kept down.
				if(GP_Read.Y)
				{
					_accept = true;
					break;
				}
			}
		if(_accept)
		{
			// Steps of 0.1 per frame can pass 1 or 0 by a fraction before the next frame clamps
			// them, and Color.Lerp clamps its factor anyway.
			if(worldFade >= 1)
			{
				worldFade = 1;
			}
			else
			{
				worldFade += 0.1f;
			}
		}
		else
		{
			if(worldFade <= 0)
			{
				worldFade = 0;
			}
			else
			{
				worldFade -= 0.1f;
			}
		}
		//Movement
		GameObject _BG 				= GameObject.Find ("Bakgrunn");
		SpriteRenderer BG_Sprite	= _BG.GetComponent<SpriteRenderer> (); 
		
		for(int i = 0; i < _clouds.Count();i++)
		{
			_clouds[i].transform.position = new Vector3 (_clouds[i].transform.position.x + 0.01f, _clouds[i].transform.position.y, _clouds[i].transform.position.z);
			_clouds[i].GetComponent<SpriteRenderer>().color = Color.Lerp (Color.clear, Color.white, worldFade);

			// Wrap limit is background width over camera pixel width, times scale.x squared,
			// divided by 1.25; for example, 1024/1280 × 7 × 7 / 1.25 ≈ 31.4. A cloud past that
			// jumps to −x and drifts back across.
			if (_clouds [i].transform.position.x 
			    > (BG_Sprite.sprite.rect.width / Camera.main.pixelWidth) * 
			    _clouds[i].transform.localScale.x * 
			    _clouds[i].transform.localScale.x/1.25f)
			{
				_clouds[i].transform.position = new Vector3 (-_clouds[i].transform.position.x, _clouds[i].transform.position.y, _clouds[i].transform.position.z);
			}

		}

	}

	/// <summary>
	/// Logs, for pads 1–4, whether each left stick's x axis is off centre.
	/// </summary>
	void controllerCheck()
	{

		for(int i = 1; i <= 4; i++)
		{
			GP_Read.ControllerID = i;
			GP_Read.Update();
			
			bool _temp = false;
			
			if(GP_Read.L_Stick.x == 0)
			{
				_temp = false;
			}	
			else
			{
				_temp = true;
			}
			
			Debug.Log("Controller " + i + "  " + _temp);
		}
	}
	private void   EndUpdate()
	{
		// Only controller 1 can leave the match.
		GP_Read.ControllerID = 1;
		GP_Read.Update();
		
		//Destroy and Reset Controller
		if(GP_Read.Select_Down 
		   || ((GP_Read.Select_Down || GP_Read.Start_Down) && _winner != -1))
		{
			MainMenuScript _cont = GameObject.Find("Main Menu").GetComponent<MainMenuScript>();
			// Clears the menu's choices so the menu scene starts fresh, and zeroes the menu
			// reader's press flags so this press does not also trigger a menu action.
			_cont._player[1] = false;
			_cont._player[2] = false;
			_cont._player[3] = false;
			_cont._player[4] = false;
			
			_cont._controller[1] = 0;
			_cont._controller[2] = 0;
			_cont._controller[3] = 0;
			_cont._controller[4] = 0;
			
			_cont._start = false;
			_cont._notOnMenu = false;
			_cont._selectAll = false;
			
			_cont.GP_Read.Zero();
			
			GameObject.Destroy(GameObject.Find("Main Menu"));
			
			Application.LoadLevel(0);
		}
		
					
	}
	/// <summary>
	/// Collects every living battalion as (position, speed, player index), shuffles the entries, then
	/// groups them by speed, so battalions with equal speed take their turns in random order.
	/// </summary>
	private void UpdateOrder()
	{
		
		List<int3d> unSorted = new List<int3d>();
		
		foreach( Player _player in _Players)
		{
			
			foreach(Batalion _Bat in _player._Batalions)
			{
				
				if(!_Bat._isDead)
				{
					int3d _temp2	= new int3d();
					_temp2.intX 	= _Bat.IDpos;
					_temp2.intY 	= _Bat.ActionSpeed;
					_temp2.intZ		= _Players.IndexOf(_player);
					unSorted.Add(_temp2);	
				}
				}
			}
			
			randomizeList(unSorted);
			speedSorted.Clear();
		
			speedSorted = SortList(unSorted);
	}
	
			
	void randomizeList(List<int3d> list)
	{
		int i = list.Count;
		
		// Fisher–Yates shuffle: the integer Random.Range excludes its maximum, so j falls in 0..i;
		// with 3 items, i=2 swaps with 0–2 and then i=1 swaps with 0–1.
		while(i > 1)
	     {
	         i--;
			 int j = UnityEngine.Random.Range(0, i+1);
	         int3d temp = list[j];
	         list[j] = list[i];
	         list[i] = temp;
     	}
	}
	
	/// <summary>
	/// Buckets the entries by speed 0, 1 and 2 and joins the buckets in that order, keeping the
	/// order within each bucket; speeds 2, 0, 1 come out as 0, 1, 2. An entry with any other speed
	/// is not added.
	/// </summary>
	List<int3d> SortList(List<int3d> ListToSort_)
	{
				List<int2d> speed1 = new List<int2d>();
				List<int2d> speed2 = new List<int2d>();
				List<int2d> speed3 = new List<int2d>();
				int tally =0;
		
			for(int j = 0; j < ListToSort_.Count; j++)	
			{
				int2d temp 	= new int2d();
				// Swaps the fields into int2d as (player index, position), and the loops below
				// rebuild int3d as (speed, player index, position).
				temp.intX = ListToSort_[j].intZ;
				temp.intY = ListToSort_[j].intX;
				switch(ListToSort_[j].intY)
				{
				case 0:	speed1.Add(temp);
					break;
				case 1: speed2.Add(temp);
					break;
				case 2:	speed3.Add(temp);
					break;
				}
			}
		
			List<int3d> _temp = new List<int3d>();
			tally=0;
			for(;tally < speed1.Count; tally++)
			{
				int3d _temp2 = new int3d();
				_temp2.intX = 0;
				_temp2.intY = speed1[tally].intX;
				_temp2.intZ = speed1[tally].intY;
				_temp.Add(_temp2);
			}
			
			tally =0;
			for(;tally < speed2.Count; tally++)
			{
				int3d _temp2 = new int3d();
				_temp2.intX = 1;
				_temp2.intY = speed2[tally].intX;
				_temp2.intZ = speed2[tally].intY;
				_temp.Add(_temp2);
			}
			
			tally =0;
			for(;tally < speed3.Count; tally++)
			{
				int3d _temp2 = new int3d();
				_temp2.intX = 2;
				_temp2.intY = speed3[tally].intX;
				_temp2.intZ = speed3[tally].intY;
				_temp.Add(_temp2);
			}
		
		return _temp;
		
	}
	private void UpdateBattle()
	{
		float timeNow = Time.realtimeSinceStartup;
		// The action phase ends battletime seconds after it started; every battalion and living
		// troop then returns to planning, and the turn order is rebuilt from the battalions still
		// alive.
		if(currentBattleStage == BattleStage.Action && timeNow > battleStart + battletime)
		{
			GameObject.Find("Controller").GetComponent<ControllerScript1>()._round1 = false;
			foreach(Player _player in _Players)
			{
				foreach(Batalion _bat in _player._Batalions)
				{
					_bat.battleStage = BattleStage.Planning;
					foreach(Troop _troop in _bat.troops)
					{
						if(!_troop._isDead)
						{
							_troop.currBattleStage = BattleStage.Planning;
						}
					}
				}
			}
			currentBattleStage = BattleStage.Planning;
			UpdateOrder();
		}
		
		// actCount counts living battalions still planning, and count those already in action.
		int count =0;
		int actCount = 0;
		foreach(Player _player in _Players)
		{
			foreach(Batalion _bat in _player._Batalions)
			{
				if(!_bat._isDead)
				{
					switch(_bat.battleStage)
					{
					case BattleStage.Planning:
						actCount++;
						break;
					case BattleStage.Action:
						count++;
						break;
					}
				}
			}
		}
		
		// Once no living battalion is left planning, the action phase starts and its timer
		// restarts.
		if(actCount == 0 && (currentBattleStage == BattleStage.Planning))
		{
			currentBattleStage = BattleStage.Action;
			battleStart = Time.realtimeSinceStartup;
			foreach(Player _player in _Players)
			{
				foreach(Batalion _bat in _player._Batalions)
				{
					foreach(Troop _troop in _bat.troops)
					{
						if(!_troop._isDead)
						{
							_troop.currBattleStage = BattleStage.Action;
						}
					}
				}
			}
		}
		if(_round1 == false)
		{
			foreach(Player _player in _Players)
			{
				if(_winner != -1)
				{
					break;
				}
				// A player is knocked out when 5 or fewer tagged troops remain; their surviving
				// troop objects are destroyed and all their troops are marked dead, and this
				// happens once per player because of _lost.
				if(_teamCount[_player.ID] <= 5 && _lost[_player.ID] != true)
				{
					foreach(Batalion _bat in _player._Batalions)
					{
						foreach(Troop _troop in _bat.troops)
						{
							if(!_troop._isDead)
							{
								GameObject.Destroy(_troop.troopGO);
							}
							_troop._isDead = true;
						}
					}
					_lost[_player.ID] = true;
				}
				if(_lost[_player.ID] != true)
				{
					int _playerList = 0;
					foreach(Player _player2 in _Players)
					{
						if(_lost[_player2.ID])
						{
							_playerList++;
						}
					}
					// The first player still in when every other player has lost becomes the
					// winner, and later passes then break out at the check above.
					if(_playerList == _Players.Count -1)
					{
						_winner = _player.ID;
					}
				}
			}
		}
		
		
		if(currentBattleStage == BattleStage.Planning)
		{
			bool _playerTurn = true;
			// Walks the list in speed order: battalions that have already committed keep updating
			// without input, and the first living battalion still planning gets the turn.
			for(int i = 0; i < speedSorted.Count; i++)
			{
				if(!_Players[speedSorted[i].intY]._Batalions[speedSorted[i].intZ]._isDead)
				{
					if(_Players[speedSorted[i].intY]._Batalions[speedSorted[i].intZ].battleStage == BattleStage.Action)
					{
						_Players[speedSorted[i].intY]._Batalions[speedSorted[i].intZ].Update(GP_Read, false, _Players);
						
						continue;
					}
					if( _playerTurn)
					{
						_curPlayer 	= _Players[speedSorted[i].intY].ID;
						_curBat 	= speedSorted[i].intZ;
						// Restarts the planning timer only when the turn moves to a different list
						// entry, so each battalion gets a full planningTime.
						if(prevFirstPlayer != i)
						{
							prevFirstPlayer = i;
							battleStart = Time.realtimeSinceStartup;
						}

						GP_Read.ControllerID =  _Players[speedSorted[i].intY]._ControllerID;
						GP_Read.Update();

						// After the first round, running out of planning time acts as an A press
						// for the battalion whose turn it is.
						if(Time.realtimeSinceStartup > battleStart + planningTime && _round1 == false)
						{
							GP_Read.A_Down = true;
						}
						_Players[speedSorted[i].intY]._Batalions[speedSorted[i].intZ].Update(GP_Read,_playerTurn, _Players);
						_playerTurn = false;

						// Clears the press so the battalions updated after this one in the same
						// frame do not see it.
						GP_Read.Zero();
					}
					else
					{
						_Players[speedSorted[i].intY]._Batalions[speedSorted[i].intZ].Update(GP_Read, false, _Players);
					}	

				}


			}
		}
		else if(currentBattleStage == BattleStage.Action)
		{
			foreach(Player _player in _Players)
			{
				// During action, each pad is read once and shared by all of that player's living
				// battalions, which are all passed true.
				GP_Read.ControllerID = _player._ControllerID;
				GP_Read.Update();
				
				foreach(Batalion _bat in _player._Batalions)
				{
					if(!_bat._isDead)
					{
					_bat.Update(GP_Read, true, _Players);
					}
				}
			}
		}
			
	}		
}
