/*
 * Shared enums for stance, battle stage and unit type, plus a delegate.
 */
using UnityEngine;

public enum BattleStance{Defensive, Attack, Move}
public delegate void TroopUpdate();
public enum BattleStage{Planning, Action} 
public enum UnitType{Soldier, Archer}
