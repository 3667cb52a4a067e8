/*
 * Starten: gjør vertens del av Unity. Bygger de to scenene (hovedmeny og slag), registrerer
 * prefabene og tomme plassholdere for grafikk og lyd, og kjører bildeløkka etter et skript med
 * padtrykk, én kommando per linje:
 *   press P Knapp        trykk knappen på pad P (1-4) ett bilde
 *   hold P Knapp N       hold knappen i N bilder
 *   axis P Akse V N      sett aksen til V i N bilder
 *   wait N               kjør N bilder uten inndata
 *   print                skriv ut det en spiller ser
 * Knapper: A B X Y LB RB LS RS Back (eller Select) Start. Akser: L_XAxis L_YAxis R_XAxis R_YAxis
 * TriggersL TriggersR DPad_XAxis DPad_YAxis. Pad t er paden til bataljonen som har turen.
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
		new Spill().Kjør(args.Length > 0 ? File.OpenText(args[0]) : Console.In, Console.Out);
	}
}

public class Spill
{
	const string UI = "Art/Sprites and Textures/UI/", Meny = "Art/Sprites and Textures/MainMenu/";

	public Spill(int seed = 1)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		Engine.Build = Bygg;
		foreach (string navn in new[] { "Press start", "Press start_shader", "Logo", "Forside", "Board", "Frame", "Player_frames", "Player_tints", "Red", "Blue", "Purple", "Yellow", "Player 1", "Player 2", "Player 3", "Player 4", "Press circle", "Press circle_shader", "Press cross", "Press cross_shader", "Press square", "Press square_shader", "Press triangle", "Press triangle_shader", "To Battle!", "To Battle!_shader" })
			Bilde(Meny + navn);
		foreach (string farge in new[] { "red", "blue", "purple", "yellow" })
		{
			foreach (string navn in new[] { "Unit_" + farge + "_sword", "Unit_" + farge + "_bow", "Clock_" + farge, "Pointer_" + farge, "WorldView/Etikett_" + farge + "_bow", "WorldView/Etikett_" + farge + "_sword" })
				Bilde(UI + navn);
		}
		foreach (string navn in new[] { "Clock_combat", "Player1win", "Player2win", "Player3win", "Player4win", "globalFilter", "Marker/07", "Marker/Marker1", "Marker/Line", "Marker/Direction", "Marker/Radial_half", "Marker/Arrow", "Marker/Defensive0", "Marker/Bowffensive0", "Marker/Offensive0" })
			Bilde(UI + navn);
		for (int i = 0; i < 10; i++) Bilde("Art/Sprites and Textures/General/Numbers/" + i);
		for (int i = 1; i <= 4; i++) Bilde("Art/Environment/Sprites/Skyer/Sky" + i);

		foreach (string farge in new[] { "", "Red", "Purple", "Yellow" })
		{
			Troppe("AI/Archer" + farge);
			Troppe("AI/Soldier" + farge);
		}
		Markør(UI + "Marker/Marker");
		Markør(UI + "Marker/CenterSymbol");
		GameObject pil = new GameObject("Arrow");
		pil.AddComponent<SpriteRenderer>();
		pil.AddComponent<SphereCollider>().radius = 0.5f;
		pil.AddComponent<ArrowScript>();
		Engine.Prefab("Art/Units/Archer/Arrow", pil);

		Engine.Load(0);
		Bilder(1);
	}

	// Tom plassholder for et bilde: både som tekstur og som sprite.
	static void Bilde(string sti)
	{
		Texture2D tekstur = new Texture2D(64, 64) { name = sti.Substring(sti.LastIndexOf('/') + 1) };
		Resources.Add(sti, tekstur);
		Resources.Add(sti, new Sprite { name = tekstur.name, texture = tekstur, rect = new Rect(0, 0, 64, 64) });
	}

	// En tropp: skript, agent og kollider på roten, og et barn med figur og animasjon.
	static void Troppe(string sti)
	{
		GameObject tropp = new GameObject(sti.Substring(3));
		tropp.AddComponent<TroopScript>();
		tropp.AddComponent<NavMeshAgent>();
		tropp.AddComponent<SphereCollider>();
		GameObject figur = new GameObject("Figur");
		figur.transform.parent = tropp.transform;
		figur.AddComponent<SpriteRenderer>();
		figur.AddComponent<Animator>();
		figur.AddComponent<AnimationScript>();
		Engine.Prefab(sti, tropp);
	}

	static void Markør(string sti)
	{
		GameObject markør = new GameObject(sti.Substring(sti.LastIndexOf('/') + 1));
		markør.AddComponent<SpriteRenderer>();
		markør.AddComponent<Animator>();
		Engine.Prefab(sti, markør);
	}

	static AudioClip[] Klipp(string navn, int antall)
	{
		return Enumerable.Range(0, antall).Select(i => new AudioClip { name = navn + i }).ToArray();
	}

	// Det scenene holder i editoren.
	static void Bygg(int scene)
	{
		GameObject kamera = new GameObject("Main Camera") { tag = "MainCamera" };
		Camera cam = kamera.AddComponent<Camera>();
		if (scene == 0)
		{
			GameObject meny = new GameObject("Main Menu");
			meny.AddComponent<MainMenuScript>()._audio = Klipp("Meny", 3);
			meny.AddComponent<AudioSource>();
			return;
		}
		// Ovenfra og ned over slagmarka, som bakgrunnen dekker.
		kamera.transform.position = new Vector3(0, 30, 0);
		kamera.transform.eulerAngles = new Vector3(90, 0, 0);
		cam.orthographicSize = 20;

		GameObject kontroller = new GameObject("Controller");
		kontroller.AddComponent<ControllerScript1>();
		kontroller.AddComponent<GUIManager>();
		kontroller.AddComponent<AudioSource>();

		GameObject lyd = new GameObject("AudioController");
		lyd.AddComponent<AudioScript>()._audio = Klipp("Kamp", 12);
		lyd.AddComponent<AudioSource>();

		GameObject ambience = new GameObject("Ambience");
		foreach (AudioClip klipp in Klipp("Ambience", 2))
		{
			AudioSource kilde = ambience.AddComponent<AudioSource>();
			kilde.clip = klipp;
			kilde.loop = true;
			kilde.Play();
		}

		GameObject bakgrunn = new GameObject("Bakgrunn");
		bakgrunn.transform.position = new Vector3(0, -1, 0);
		bakgrunn.transform.eulerAngles = new Vector3(90, 0, 0);
		bakgrunn.transform.localScale = new Vector3(8, 8, 8);
		bakgrunn.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Bakgrunn", rect = new Rect(0, 0, 1024, 1024) };
	}

	public void Bilder(int antall)
	{
		for (int i = 0; i < antall; i++) Engine.Frame();
	}

	public void Kjør(TextReader skript, TextWriter ut)
	{
		string linje;
		while ((linje = skript.ReadLine()) != null) Kommando(linje, ut);
	}

	public void Kommando(string linje, TextWriter ut)
	{
		string[] d = linje.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (d.Length == 0) return;
		string navn = d.Length > 2 ? (d[2] == "Select" ? "Back" : d[2]) + "_" + Pad(d[1]) : null;
		switch (d[0])
		{
			case "press":
				Input.SetButton(navn, true);
				Bilder(1);
				Input.SetButton(navn, false);
				Bilder(1);
				break;
			case "hold":
				Input.SetButton(navn, true);
				Bilder(int.Parse(d[3]));
				Input.SetButton(navn, false);
				break;
			case "axis":
				Input.SetAxis(navn, float.Parse(d[3], CultureInfo.InvariantCulture));
				Bilder(int.Parse(d[4]));
				Input.SetAxis(navn, 0);
				break;
			case "wait":
				Bilder(int.Parse(d[1]));
				break;
			case "print":
				ut.Write(Vis());
				break;
			default:
				ut.WriteLine("ukjent kommando: " + linje);
				break;
		}
	}

	string Pad(string pad)
	{
		ControllerScript1 slag = Slag;
		return pad != "t" ? pad : slag._Players.First(p => p.ID == slag._curPlayer)._ControllerID.ToString();
	}

	public MainMenuScript MenyScript { get { GameObject o = GameObject.Find("Main Menu"); return o == null ? null : o.GetComponent<MainMenuScript>(); } }
	public ControllerScript1 Slag { get { GameObject o = GameObject.Find("Controller"); return o == null ? null : o.GetComponent<ControllerScript1>(); } }

	/// <summary>Det en spiller ser: scenen, menyens plasser, slaget, tegnede teksturer og lyder.</summary>
	public string Vis()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene " + Engine.scene + (Application.isLoadingLevel ? " (laster)" : "") + ", tid " + Time.realtimeSinceStartup.ToString("0.00") + " s");
		MainMenuScript meny = MenyScript;
		if (meny != null && !meny._notOnMenu)
			s.AppendLine("meny: " + (meny._start ? "plassvalg" : "tittel") + ", plasser: " + string.Join(" ", Enumerable.Range(1, 4).Select(p => p + "=" + (meny._player[p] ? "pad " + string.Join("/", Enumerable.Range(1, 4).Where(t => meny._controller[t] == p || meny._selectAll && meny._controller[t] != 0)) : "ledig"))));
		ControllerScript1 slag = Slag;
		if (slag != null && slag._Players.Count > 0)
		{
			s.AppendLine("slag: " + slag.currentBattleStage + (slag._round1 ? ", runde 1" : "") + (slag.currentBattleStage == BattleStage.Planning ? ", tur: spiller " + (slag._curPlayer + 1) + " bataljon " + slag._curBat : ""));
			foreach (Player p in slag._Players)
			{
				s.AppendLine("spiller " + (p.ID + 1) + " (pad " + p._ControllerID + "), lag " + slag._teamCount[p.ID] + (slag._lost[p.ID] ? ", ute" : "") + ":");
				foreach (Batalion b in p._Batalions)
				{
					Troop første = b.troops.FirstOrDefault(t => !t._isDead);
					Animator anim = første == null ? null : første.troopGO.GetComponentInChildren<Animator>();
					s.AppendLine("  B" + b.IDpos + " " + b._unitType + " " + (b._isDead ? "død" : b.battleStage + " " + b._battleStance + " markør " + b.mainBatalion.transform.position + " tropper " + b.troops.Count(t => !t._isDead)
						+ " ved " + første.troopGO.transform.position + " anim Move=" + anim.GetBool("Move") + " Attack=" + anim.GetBool("Attack") + " Direction=" + anim.GetInteger("Direction")));
				}
			}
			s.AppendLine("piler: " + GameObject.FindGameObjectsWithTag("arrow").Length + ", vinner: " + (slag._winner < 0 ? "ingen" : "spiller " + (slag._winner + 1)));
			s.AppendLine("skyer: " + slag._clouds.Count + ", farge " + slag._clouds[0].GetComponent<SpriteRenderer>().color + ", x " + slag._clouds[0].transform.position.x.ToString("0.00"));
		}
		s.AppendLine("tegnet: " + string.Join(", ", Engine.drawn.Select(d => d.Key)));
		s.AppendLine("lyder: " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		return s.ToString();
	}
}
