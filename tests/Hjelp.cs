/*
 * Hjelpere for testene: kjører padkommandoer gjennom starten og spiller planleggingsrunder slik
 * en spiller ville.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Hjelp
{
	public static void Kjør(this Spill spill, params string[] linjer)
	{
		foreach (string linje in linjer) spill.Kommando(linje, TextWriter.Null);
	}

	// Åpner plassvalget, lar hver "pad knapp" ta sin plass, og starter slaget.
	public static Spill Slag(params string[] plasser)
	{
		Spill spill = new Spill();
		spill.Kjør("press 1 Start");
		foreach (string p in plasser) spill.Kjør("press " + p);
		spill.Kjør("press " + plasser[0].Split(' ')[0] + " Start", "wait 120");
		return spill;
	}

	public static Batalion Tur(this Spill spill)
	{
		ControllerScript1 slag = spill.Slag;
		return slag._Players.First(p => p.ID == slag._curPlayer)._Batalions[slag._curBat];
	}

	// Flytter markøren mot målet (høyst 14 fra ledertroppen) med venstre stikke.
	public static void Sikt(this Spill spill, Vector3 mål)
	{
		Batalion b = spill.Tur();
		Vector3 leder = b.Leder();
		Vector3 d = mål - leder;
		if (d.magnitude > 14) mål = leder + d * (14 / d.magnitude);
		foreach (var (akse, v) in new[] { ("L_XAxis", mål.x - b.position.x), ("L_YAxis", mål.z - b.position.z) })
		{
			int n = (int)(Math.Abs(v) / 0.25f);
			float rest = Math.Abs(v) - n * 0.25f;
			if (n > 0) spill.Kjør("axis t " + akse + " " + Math.Sign(v) + " " + n);
			if (rest > 0.001f) spill.Kjør(FormattableString.Invariant($"axis t {akse} {Math.Sign(v) * Math.Sqrt(4 * rest)} 1"));
		}
		spill.Kjør("wait 1");
	}

	// Planlegger hver bataljon når den har turen: valg gir målet (eller null) og om hjulets høyre
	// halvdel (handlingen) eller venstre (Move) velges; så går slaget gjennom handlingsfasen.
	public static void Runde(this Spill spill, Func<Batalion, (Vector3? mål, bool handling)> valg)
	{
		for (int i = 0; i < 20 && spill.Slag.currentBattleStage == BattleStage.Planning; i++)
		{
			var (mål, handling) = valg(spill.Tur());
			if (mål != null) spill.Sikt(mål.Value);
			spill.Kjør("press t A", "axis t L_XAxis " + (handling ? 1 : -1) + " 2", "press t A", "wait 2");
		}
		for (int i = 0; i < 100 && spill.Slag.currentBattleStage == BattleStage.Action; i++) spill.Bilder(10);
	}

	public static int Levende(this Batalion b) { return b.troops.Count(t => !t._isDead); }

	public static Vector3 Leder(this Batalion b) { return b.troops.First(t => !t._isDead).troopGO.transform.position; }
}
