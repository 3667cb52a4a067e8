/*
 * Reads one gamepad at a time through Unity's legacy Input axes and buttons, choosing the pad by
 * ControllerID. Update builds every axis and button name from a fixed prefix plus the ID and
 * stores the results in the public fields, so the fields show whichever pad was polled last. The
 * plain button fields report a held button, while the _Down fields are true only on the frame a
 * press began. Zero clears just the _Down flags, so a press that has already been handled is not
 * seen again later in the same frame.
 */
using UnityEngine;

public class ControllerReader
{
	//Return Values
	public int		ControllerID;
	public Vector2	L_Stick;
	public Vector2	R_Stick;
	public Vector2	Dpad;
	/// <summary>
	/// x holds the left trigger axis and y the right one, each read as a separate named axis.
	/// </summary>
	public Vector2	Triggers;
	public bool		A;
	public bool		B;
	public bool		X;
	public bool		Y;
	public bool		L1;
	public bool		R1;
	public bool		L3;
	public bool		R3;
	public bool		Start;
	public bool		Select;
		
	/// <summary>
	/// Set from GetButtonDown, so each is true only on the first frame of a press and false while
	/// the button stays held.
	/// </summary>
	public bool 	A_Down;
	public bool 	B_Down;
	public bool 	X_Down;
	public bool 	Y_Down;
	public bool 	L1_Down;
	public bool 	R1_Down;
	public bool 	L3_Down;
	public bool 	R3_Down;
	public bool 	Start_Down;
	public bool 	Select_Down;

	/// <summary>
	/// Set ControllerID before calling this; with ID 2 it reads "L_XAxis_2", "A_2" and so on. Each
	/// name must exist in the Input Manager or Unity raises an error.
	/// </summary>
	public void Update()
	{
		//Getting Axis Info
		L_Stick		= new Vector2 (Input.GetAxis("L_XAxis_"		+ ControllerID.ToString()),
								  Input.GetAxis("L_YAxis_"		+ ControllerID.ToString()));
		
		R_Stick 	= new Vector2 (Input.GetAxis("R_XAxis_"		+ ControllerID.ToString()),
								  Input.GetAxis("R_YAxis_"		+ ControllerID.ToString()));
		
		Triggers 	= new Vector2 (Input.GetAxis("TriggersL_"	+ ControllerID.ToString()),
								   Input.GetAxis("TriggersR_"	+ ControllerID.ToString()));
		
		Dpad 		= new Vector2 (Input.GetAxis("DPad_XAxis_"	+ ControllerID.ToString()),
								   Input.GetAxis("DPad_YAxis_"	+ ControllerID.ToString()));


		//Getting Buttons
		A = Input.GetButton("A_" 		+ ControllerID.ToString());
		B = Input.GetButton("B_" 		+ ControllerID.ToString());
		X = Input.GetButton("X_" 		+ ControllerID.ToString());
		Y = Input.GetButton("Y_" 		+ ControllerID.ToString());
		
		L1 = Input.GetButton("LB_" 		+ ControllerID.ToString());
		R1 = Input.GetButton("RB_" 		+ ControllerID.ToString());
		
		L3 = Input.GetButton("LS_" 		+ ControllerID.ToString());
		R3 = Input.GetButton("RS_" 		+ ControllerID.ToString());

		Select  = Input.GetButton("Back_" + ControllerID.ToString());
		Start 	= Input.GetButton("Start_" + ControllerID.ToString());



		//Getting Keydowns
		A_Down 	= Input.GetButtonDown("A_" + ControllerID.ToString());
		B_Down 	= Input.GetButtonDown("B_" + ControllerID.ToString());
		X_Down 	= Input.GetButtonDown("X_" + ControllerID.ToString());
		Y_Down 	= Input.GetButtonDown("Y_" + ControllerID.ToString());

		L1_Down = Input.GetButtonDown("LB_" + ControllerID.ToString());
		R1_Down = Input.GetButtonDown("RB_" + ControllerID.ToString());
		
		L3_Down = Input.GetButtonDown("LS_" + ControllerID.ToString());
		R3_Down = Input.GetButtonDown("RS_" + ControllerID.ToString());
		
		Select_Down  = Input.GetButtonDown("Back_"  + ControllerID.ToString());
		Start_Down   = Input.GetButtonDown("Start_" + ControllerID.ToString());
	}
	/// <summary>
	/// Leaves the sticks, triggers, D-pad and held-button fields as they are, so only the
	/// edge-triggered presses are cancelled.
	/// </summary>
	public void Zero ()
	{
		A_Down 	 		= false;
		B_Down 	 		= false;
		X_Down 	 		= false;
		Y_Down 	 		= false;
		L1_Down 		= false;
		R1_Down 		= false;
		R3_Down 		= false;
		L3_Down 		= false;
		Start_Down 		= false;
		Select_Down 	= false;
	}
}
