/*
 * The start: does Unity's part as the host. Builds the two scenes (main menu and battle), registers
 * the prefabs and blank placeholders for art and sound, and runs the frame loop from a script of
 * pad presses, one command per line:
 *   press P Button       press the button on pad P (1-4) for one frame
 *   hold P Button N      hold the button for N frames
 *   axis P Axis V N      set the axis to V for N frames
 *   wait N               run N frames without input
 *   print                print what a player sees
 * Buttons: A B X Y LB RB LS RS Back (or Select) Start. Axes: L_XAxis L_YAxis R_XAxis R_YAxis
 * TriggersL TriggersR DPad_XAxis DPad_YAxis. Pad t is the pad of the battalion whose turn it is.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		new Game().Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In, Console.Out);
	}
}

public class Game
{
	const string UI = "Art/Sprites and Textures/UI/", Menu = "Art/Sprites and Textures/MainMenu/";

	public Game(int seed = 1)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		Engine.Build = Build;
		foreach (string name in new[] { "Press start", "Press start_shader", "Logo", "Forside", "Board", "Frame", "Player_frames", "Player_tints", "Red", "Blue", "Purple", "Yellow", "Player 1", "Player 2", "Player 3", "Player 4", "Press circle", "Press circle_shader", "Press cross", "Press cross_shader", "Press square", "Press square_shader", "Press triangle", "Press triangle_shader", "To Battle!", "To Battle!_shader" })
			Picture(Menu + name);
		foreach (string colour in new[] { "red", "blue", "purple", "yellow" })
		{
			foreach (string name in new[] { "Unit_" + colour + "_sword", "Unit_" + colour + "_bow", "Clock_" + colour, "Pointer_" + colour, "WorldView/Etikett_" + colour + "_bow", "WorldView/Etikett_" + colour + "_sword" })
				Picture(UI + name);
		}
		foreach (string name in new[] { "Clock_combat", "Player1win", "Player2win", "Player3win", "Player4win", "globalFilter", "Marker/07", "Marker/Marker1", "Marker/Line", "Marker/Direction", "Marker/Radial_half", "Marker/Arrow", "Marker/Defensive0", "Marker/Bowffensive0", "Marker/Offensive0" })
			Picture(UI + name);
		for (int i = 0; i < 10; i++) Picture("Art/Sprites and Textures/General/Numbers/" + i);
		for (int i = 1; i <= 4; i++) Picture("Art/Environment/Sprites/Skyer/Sky" + i);

		foreach (string colour in new[] { "", "Red", "Purple", "Yellow" })
		{
			TroopPrefab("AI/Archer" + colour);
			TroopPrefab("AI/Soldier" + colour);
		}
		MarkerPrefab(UI + "Marker/Marker");
		MarkerPrefab(UI + "Marker/CenterSymbol");
		GameObject arrow = new GameObject("Arrow");
		arrow.AddComponent<SpriteRenderer>();
		arrow.AddComponent<SphereCollider>().radius = 0.5f;
		arrow.AddComponent<ArrowScript>();
		Engine.Prefab("Art/Units/Archer/Arrow", arrow);

		Engine.Load(0);
		Frames(1);
	}

	// Blank placeholder for a picture: both as a texture and as a sprite.
	static void Picture(string path)
	{
		Texture2D texture = new Texture2D(64, 64) { name = path.Substring(path.LastIndexOf('/') + 1) };
		Resources.Add(path, texture);
		Resources.Add(path, new Sprite { name = texture.name, texture = texture, rect = new Rect(0, 0, 64, 64) });
	}

	// A troop: script, agent and collider on the root, and a child with the figure and its animation.
	static void TroopPrefab(string path)
	{
		GameObject troop = new GameObject(path.Substring(3));
		troop.AddComponent<TroopScript>();
		troop.AddComponent<NavMeshAgent>();
		troop.AddComponent<SphereCollider>();
		GameObject figure = new GameObject("Figure");
		figure.transform.parent = troop.transform;
		figure.AddComponent<SpriteRenderer>();
		figure.AddComponent<Animator>();
		figure.AddComponent<AnimationScript>();
		Engine.Prefab(path, troop);
	}

	static void MarkerPrefab(string path)
	{
		GameObject marker = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		marker.AddComponent<SpriteRenderer>();
		marker.AddComponent<Animator>();
		Engine.Prefab(path, marker);
	}

	static AudioClip[] Clips(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new AudioClip { name = name + i }).ToArray();
	}

	// What the scenes hold in the editor.
	static void Build(int scene)
	{
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		Camera cam = camera.AddComponent<Camera>();
		if (scene == 0)
		{
			GameObject menu = new GameObject("Main Menu");
			menu.AddComponent<MainMenuScript>()._audio = Clips("Menu", 3);
			menu.AddComponent<AudioSource>();
			return;
		}
		// From above, looking down on the battlefield that the background covers.
		camera.transform.position = new Vector3(0, 30, 0);
		camera.transform.eulerAngles = new Vector3(90, 0, 0);
		cam.orthographicSize = 20;

		GameObject controller = new GameObject("Controller");
		controller.AddComponent<ControllerScript1>();
		controller.AddComponent<GUIManager>();
		controller.AddComponent<AudioSource>();

		GameObject audio = new GameObject("AudioController");
		AudioScript audioScript = audio.AddComponent<AudioScript>();
		audioScript._audio = Clips("Battle", 12);
		audioScript._fighting = true;
		audio.AddComponent<AudioSource>();

		GameObject ambience = new GameObject("Ambience");
		foreach (AudioClip clip in Clips("Ambience", 2))
		{
			AudioSource source = ambience.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = true;
			source.Play();
		}

		GameObject background = new GameObject("Bakgrunn");
		background.transform.position = new Vector3(0, -1, 0);
		background.transform.eulerAngles = new Vector3(90, 0, 0);
		background.transform.localScale = new Vector3(8, 8, 8);
		background.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Bakgrunn", rect = new Rect(0, 0, 1024, 1024) };
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	public void Run(TextReader script, TextWriter output)
	{
		string line;
		while ((line = script.ReadLine()) != null) Command(line, output);
	}

	public void Command(string line, TextWriter output)
	{
		string[] d = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (d.Length == 0) return;
		string name = d.Length > 2 ? (d[2] == "Select" ? "Back" : d[2]) + "_" + Pad(d[1]) : null;
		switch (d[0])
		{
			case "press":
				Input.SetButton(name, true);
				Frames(1);
				Input.SetButton(name, false);
				Frames(1);
				break;
			case "hold":
				Input.SetButton(name, true);
				Frames(int.Parse(d[3]));
				Input.SetButton(name, false);
				break;
			case "axis":
				Input.SetAxis(name, float.Parse(d[3], CultureInfo.InvariantCulture));
				Frames(int.Parse(d[4]));
				Input.SetAxis(name, 0);
				break;
			case "wait":
				Frames(int.Parse(d[1]));
				break;
			case "print":
				output.Write(Show());
				break;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
	}

	string Pad(string pad)
	{
		ControllerScript1 battle = Battle;
		return pad != "t" ? pad : battle._Players.First(p => p.ID == battle._curPlayer)._ControllerID.ToString();
	}

	public MainMenuScript MenuScript { get { GameObject o = GameObject.Find("Main Menu"); return o == null ? null : o.GetComponent<MainMenuScript>(); } }
	public ControllerScript1 Battle { get { GameObject o = GameObject.Find("Controller"); return o == null ? null : o.GetComponent<ControllerScript1>(); } }

	/// <summary>What a player sees: the scene, the menu's slots, the battle, the textures drawn and the sounds.</summary>
	public string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene " + Engine.scene + (Application.isLoadingLevel ? " (loading)" : "") + ", time " + Time.realtimeSinceStartup.ToString("0.00") + " s");
		MainMenuScript menu = MenuScript;
		if (menu != null && !menu._notOnMenu)
			s.AppendLine("menu: " + (menu._start ? "slots" : "title") + ", slots: " + string.Join(" ", Enumerable.Range(1, 4).Select(p => p + "=" + (menu._player[p] ? "pad " + string.Join("/", Enumerable.Range(1, 4).Where(t => menu._controller[t] == p || menu._selectAll && menu._controller[t] != 0)) : "free"))));
		ControllerScript1 battle = Battle;
		if (battle != null && battle._Players.Count > 0)
		{
			s.AppendLine("battle: " + battle.currentBattleStage + (battle._round1 ? ", round 1" : "") + (battle.currentBattleStage == BattleStage.Planning ? ", turn: player " + (battle._curPlayer + 1) + " battalion " + battle._curBat : ""));
			foreach (Player p in battle._Players)
			{
				s.AppendLine("player " + (p.ID + 1) + " (pad " + p._ControllerID + "), team " + battle._teamCount[p.ID] + (battle._lost[p.ID] ? ", out" : "") + ":");
				foreach (Batalion b in p._Batalions)
				{
					Troop first = b.troops.FirstOrDefault(t => !t._isDead);
					Animator anim = first == null ? null : first.troopGO.GetComponentInChildren<Animator>();
					s.AppendLine("  B" + b.IDpos + " " + b._unitType + " " + (b._isDead ? "dead" : b.battleStage + " " + b._battleStance + " marker " + b.mainBatalion.transform.position + " troops " + b.troops.Count(t => !t._isDead)
						+ " at " + first.troopGO.transform.position + " anim Move=" + anim.GetBool("Move") + " Attack=" + anim.GetBool("Attack") + " Direction=" + anim.GetInteger("Direction")));
				}
			}
			s.AppendLine("arrows: " + GameObject.FindGameObjectsWithTag("arrow").Length + ", winner: " + (battle._winner < 0 ? "none" : "player " + (battle._winner + 1)));
			s.AppendLine("clouds: " + battle._clouds.Count + ", colour " + battle._clouds[0].GetComponent<SpriteRenderer>().color + ", x " + battle._clouds[0].transform.position.x.ToString("0.00"));
		}
		s.AppendLine("drawn: " + string.Join(", ", Engine.drawn.Select(d => d.Key)));
		s.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		return s.ToString();
	}
}
