/*
 * Holds one troop's combat stats and formation slot and spawns its game object from the IA prefab
 * in Initialize. Each frame, Update switches the navigation agent with the battle stage. During
 * Action, while the troop is alive, Update also recomputes _destination from worldPos and the slot
 * offset. Positions must be filled before Initialize reads it.
 */
using UnityEngine;

public class Troop : MonoBehaviour {
	
	public Vector3 localPos, worldPos, tagetPos;
	public Texture2D troopTexture;
	public GameObject troopGO, IA;
	public SpriteRenderer troopSprRend;

	public bool _isDead;
	public float RotaionSpeed, TravleSpeed;
	public int id, posId;
	public Vector3 _destination;
	public Color col;
	
	public NavMeshAgent _nav;//Set the navigation agent we use
	public bool _attacking;//We can now check if we are attacking
	public int _hp;//Troop health
	public int _str;//Troop strength
	public int _def;//Troop defencs
	public int _swing;//Troop swing speed
	public int _team;//The Team we are on
	public int _batallion;//Which batallion we are a part of
	public BattleStance _battleStance;//What is our battle stance
	public BattleStage currBattleStage, prevBattleStage;//The current battle stage
	int prevID;
	public UnitType _unitType;//What type of unit are we

	public string _lockedName;
	
	public int[,] Positions = new int[128,2];
	// Use this for initialization
	public void Initialize(int index){
		// The slot's row is posId + 1, with column 1 as x and column 0 as z, so posId must stay
		// below 127.
		localPos = new Vector3(Positions[(posId+1),1],-90,Positions[(posId+1),0]);	
		
		// The spawn point is worldPos minus a fifth of the slot offset.
		troopGO = Instantiate(IA,new Vector3(worldPos.x-localPos.x/5,0,worldPos.z-localPos.z/5),Quaternion.identity) as GameObject;
		troopGO.transform.eulerAngles = new Vector3(90,localPos.y-90,0);
		// Each number is zero-padded to two digits, so team 3, batallion 12 and index 7 give
		// troop.T03.B12.I07.
		troopGO.name = "troop."+"T"+(_team<10?0.ToString():string.Empty)+_team.ToString()+".B"+(_batallion<10?0.ToString():string.Empty)+_batallion.ToString()+".I"+(index<10?0.ToString():string.Empty)+index.ToString();
		
		
		troopGO.transform.localScale = new Vector3 (0.1f,0.1f,0.1f);
		_destination = troopGO.transform.position;
		_nav = troopGO.GetComponentInChildren<NavMeshAgent> ();//Set the navigation agent
		if (_unitType == UnitType.Soldier) {//If this is a soldier we are dealing with
			troopGO.layer = 8;
		}
		if (_unitType == UnitType.Archer) {//If this is an archer we are dealing with
			troopGO.layer = 9;
		}
	}

	public void Update(){
		// The agent is switched only when the stage changes, not every frame.
		if (currBattleStage != prevBattleStage) {
			if (currBattleStage == BattleStage.Action) {
				_nav.enabled = true;//Let the agent move
			}else{
				_nav.enabled = false;//Put a hold on the movement for now
			}
			prevBattleStage = currBattleStage;
		}
		if (posId != prevID) {//If we have changed a formation
			localPos = new Vector3(Positions[(posId+1),1],-90,Positions[(posId+1),0]);
			prevID = posId;
		}
		if ((currBattleStage == BattleStage.Action) && !_isDead) {//If we are in acton mode, actually do something
						// For example, a worldPos of (100,0,50) and a localPos of (10,-90,-20)
						// give (98,0,54).
						_destination = new Vector3 (worldPos.x - localPos.x / 5, 0, worldPos.z - localPos.z / 5);//Do the math
		}
	}
}
