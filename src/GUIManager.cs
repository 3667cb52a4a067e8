/*
 * Draws the planning-phase display, reading the current player, battalion and timing from the
 * ControllerScript1 found once in Awake. Awake loads the textures in a fixed order, and OnGUI
 * picks them by player number, so the load order matters. The emblem, digits and clock face are
 * drawn only on Repaint events. The pointer is drawn on every GUI event while the stage is Planning.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour 
{
	//RenderTexture for MiniMap
	private RenderTexture MiniMapTexture;
	private Material MiniMapMaterial;
	private Texture MiniMapOutline;

	//current active player
	private int curPlayer;

	//list of pawns for ui
	private List<Texture> TroopUI= new List<Texture>();
	//list of clocks
	private List<Texture> clock= new List<Texture>();
	private float scale =1.5f;
	private float _offsett =  10;
	

	private ControllerScript1 _cScript;
	private List<Texture> clockPointer= new List<Texture>();
	private List<Texture> _numbers= new List<Texture>();
	
	private int index_;
	private int blinkTime;
	private int blink;
	private float rotAngle;
	private Vector2 pivotPoint;
	
	void Awake()
	{		
		_numbers.AddRange(Resources.LoadAll<Texture>("Art/Sprites and Textures/General/Numbers"));
		
		// Sword emblems fill indices 0–3 and bow emblems fill 4–7, one per player colour. OnGUI
		// adds 4 for archers, so player 2 with archers gets index 6.
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_red_sword"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_blue_sword"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_purple_sword"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_yellow_sword"));
		
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_red_bow"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_blue_bow"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_purple_bow"));
		TroopUI.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Unit_yellow_bow"));		
		
		// Index 0 is the combat clock, so player clocks start at 1; this is why OnGUI uses
		// curPlayer + 1.
		clock.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Clock_combat"));
		clock.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Clock_red"));
		clock.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Clock_blue"));
		clock.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Clock_purple"));
		clock.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Clock_yellow"));
		
		clockPointer.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Pointer_red"));
		clockPointer.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Pointer_blue"));
		clockPointer.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Pointer_purple"));
		clockPointer.Add(Resources.Load<Texture> ("Art/Sprites and Textures/UI/Pointer_yellow"));
		
		//get the controller script
		_cScript = GameObject.Find("Controller").GetComponent<ControllerScript1>();
	}
	
	void OnGUI()
	{
		curPlayer = _cScript._curPlayer;
		if(Event.current.type == EventType.Repaint)
		{
			if(_cScript.currentBattleStage == BattleStage.Planning)
			{
				//Draws Emblem & Army numbers during Planning phase
				scale =1.5f;
				// The emblem sits in the bottom-left corner, 192 pixels square at scale 1.5, inset
				// by _offsett.
				Graphics.DrawTexture(new Rect(0 + _offsett,Screen.height - 128*scale - _offsett,128*scale, 128*scale), TroopUI[curPlayer+4*((_cScript._Players.Find(p => p.ID == curPlayer)._Batalions[_cScript._curBat]._unitType == UnitType.Archer)?1:0)]);
				
				scale = 2.75f;				
				// Tens digit: 37 troops gives floor(3.7) = 3. The two digits cover counts from 0
				// to 99.
				Graphics.DrawTexture(new Rect(139,Screen.height - 76,5*scale, 8*scale), _numbers[Mathf.FloorToInt(_cScript._Players.Find(p => p.ID == curPlayer)._Batalions[_cScript._curBat]._troopsCount/10f)]);
				// Units digit: 37 − 3*10 = 7.
				Graphics.DrawTexture(new Rect(141+5*scale,Screen.height - 76,5*scale, 8*scale), _numbers[_cScript._Players.Find(p => p.ID == curPlayer)._Batalions[_cScript._curBat]._troopsCount-Mathf.FloorToInt(_cScript._Players.Find(p => p.ID == curPlayer)._Batalions[_cScript._curBat]._troopsCount/10f)*10]);
			}		

			scale = 2.0f;
			if(_cScript.currentBattleStage == BattleStage.Planning)
			{
				index_ = curPlayer + 1;
				Graphics.DrawTexture(new Rect((Screen.width-119*scale - _offsett)/2,0,119*scale, 61*scale), clock[index_]);
			}
		}
		
		
		if(_cScript.currentBattleStage == BattleStage.Planning)
		{
			//Draws the rotating clock pointer
			
			rotAngle = -(Mathf.Abs(Time.realtimeSinceStartup - (_cScript.battleStart + _cScript.planningTime))/_cScript.planningTime*180)+90+180;
			pivotPoint = new Vector2(Screen.width/2-3,1.0f);
			// blinkTime drops by one on each OnGUI call and wraps from −21 to 20. After 200
			// degrees, blink is 1 during the positive half of each cycle.
			blinkTime--;
			if (blinkTime<-20) blinkTime = 20;
			if(rotAngle > 200 && blinkTime >0) blink = 1; else blink = 0;
			scale = 2.0f;
			GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);
			if (_cScript._round1 == false) GUI.DrawTexture(new Rect((Screen.width-12*scale)/2-2,-5,11*scale, 78*scale), clockPointer[curPlayer]);
			// Rotations add up, so this second call turns the pointer a further 180 degrees and
			// draws a second copy opposite the first.
			GUIUtility.RotateAroundPivot(180, pivotPoint);
			if (_cScript._round1 == false) GUI.DrawTexture(new Rect((Screen.width-12*scale)/2-2,-5,11*scale, 78*scale), clockPointer[curPlayer]);
		}
	}
}
