/*
 * Moves an arrow in a straight line across the x-z plane toward _Taget by a fixed step each frame.
 * Once it is within one step it snaps onto the target, and it is destroyed on the following frame.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour {
	public Vector3 _Taget;
	public float _Speed, _balance, _str;
	
	float _angle,_xSpeed,_zSpeed;
	void Start () {
		// angleF gives the direction from the target to the arrow, so adding 180 turns it toward
		// the target. For an arrow at (0,0) and a target at (10,0), this gives 180 + 180 = 360, so
		// all of the speed goes along +x.
		_angle = angleF (new Vector2 (_Taget.x, _Taget.z), new Vector2 (transform.position.x, transform.position.z))+180;
		_xSpeed = _Speed * Mathf.Cos (_angle * Mathf.Deg2Rad);//Convert the angle towards the target to radians, then times the speed of the arrow to create a force, this time in the x-axis
		_zSpeed = _Speed * Mathf.Sin (_angle * Mathf.Deg2Rad);//Convert the angle towards the target to radians, then times the speed of the arrow to create a force, this time in the z-axis
		transform.position = new Vector3 (transform.position.x, transform.position.y+4, transform.position.z);
		transform.eulerAngles = new Vector3 (90,-_angle,0);
		transform.tag = "arrow";
	}

	void Update () {
		if (transform.position == _Taget) {//If we have actually arrived
			Destroy(this.gameObject);
		}else if (Vector2.Distance (new Vector2(transform.position.x,transform.position.z),new Vector2( _Taget.x, _Taget.z)) <= Vector2.Distance (new Vector2(_xSpeed,0), new Vector2 (0,_zSpeed))){ //If the target is within one step of our speed
			// Snapping also sets y to the target's y, which drops the 4-unit lift added in Start.
			transform.position = _Taget;
		}else{
			transform.position = new Vector3(transform.position.x+_xSpeed,transform.position.y,transform.position.z+_zSpeed);//Send the arrow in the appropriate direction
		}
	}
	public float angleF(Vector2 ang1, Vector2 ang2){//A function that mathamtically determines the angle of an object
		float xdiff = ang2.x-ang1.x;//Get the x distance between objects
		float ydiff = ang2.y-ang1.y;//Get the y distance between objects
		float distance = Mathf.Sqrt((xdiff*xdiff)+(ydiff*ydiff));//Do some Pytagoras
		// Acos alone gives 0 to 180 degrees, and the sign of the asin picks the half-plane, so the
		// result lies between -180 and 180.
		float sideAngle = (Mathf.Asin(ydiff/distance))*Mathf.Rad2Deg;
		float absAngle = (Mathf.Acos(xdiff/distance))*Mathf.Rad2Deg;
		return absAngle*Mathf.Sign(sideAngle);//Return that angle
	}
}
