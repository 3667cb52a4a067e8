/*
 * Drives the animator on a troop sprite from its parent troop object. Each frame it keeps the
 * sprite upright relative to the parent. In the Action stage it maps the parent's heading to one
 * of eight directions, flags movement and sets the attack flag from the parent's TroopScript; in
 * any other stage it freezes the animation. Update relies on the parent transform and TroopScript
 * that Start caches.
 */
using UnityEngine;

public class AnimationScript : MonoBehaviour {
	Animator _animator;
	int _prevDir;
	Vector3 prevPos = new Vector3 ();
	Transform parTrans;
	TroopScript _troopScr;
	float _AnimSpeed = 1f;
	
	void Start () {
		_animator = GetComponent<Animator>();//Get an animator
		parTrans = transform.parent;//Get the troops info
		_troopScr = parTrans.gameObject.GetComponent<TroopScript>();//Get all the battle related info
	}
	
	void Update () {
		transform.eulerAngles = new Vector3 (parTrans.eulerAngles.x + 90,0, parTrans.eulerAngles.z);//Make sure that the sprite is always orientated right
		// Local y follows the parent's world z divided by -1000, so a z of 500 gives -0.5.
		transform.localPosition = new Vector3 (transform.localPosition.x,-parTrans.position.z/1000, transform.localPosition.z);
		if (_troopScr._cscript.currentBattleStage == BattleStage.Action) {//Play an animation
			UpdateAnim();//Update the animation	
		}else{
			_animator.speed = 0;//Play no animation
		}
	}
	void UpdateAnim(){
		_animator.speed = _AnimSpeed;//But set the proper speed
		float angle = parTrans.eulerAngles.y;//So we know what direction the troop is facing
		int animDir = 0;
		// Sector i covers (-22.5 + 45i, 22.5 + 45i], so a heading of 100 falls in sector 2.
		// Headings above 337.5 match no sector and keep the default of 0.
		for (int i = 0; i < 8; i++ ) {//Do the following for 8 possible directions
			if (angle > -22.5f + 45*i && angle <= 22.5f + 45*i) {//Check if the angle of the troop is within a cone of 45 degree, with 8 possible people facing around the area
				animDir = i;//Set the aniDir to the right direction
				break;//Break the loop
			}	
		}
		if (animDir < 0) {//Set the right direction if negative
			animDir += 8;
		}
		// The direction is sent to the animator only when it differs from the last one sent.
		if (animDir != _prevDir) {//If the direction is changed, then swap animations
			_animator.SetInteger("Direction", animDir);
			_prevDir = animDir;
		}
		// Move is true only on frames where the parent has moved since the previous frame.
		if (prevPos != parTrans.position) {//If we are moving, then set the bool and play the movement animation
			prevPos = parTrans.position;
			_animator.SetBool("Move",true);
		}else{//Else, stop moving
			_animator.SetBool("Move",false);
		}
		if (_troopScr._unitType == UnitType.Soldier) {//If this troop is a line unit
			if (_troopScr._attacking && _troopScr._targetDistance <= _troopScr._maxAttackDistance && _troopScr._swing > 0) {//And can attack
				_animator.SetBool("Attack",true);//Then attack
			}else{//Else
				_animator.SetBool("Attack",false);//Don't attack
			}
		}
		// Archers attack at any range, unlike line units. Other unit types leave Attack unchanged.
		if (_troopScr._unitType == UnitType.Archer) {
			if (_troopScr._attacking && _troopScr._swing > 0) {//And can attack
				_animator.SetBool("Attack",true);//Then attack
			}else{//Else
				_animator.SetBool("Attack",false);//Don't attack
			}
		}
	}
}
