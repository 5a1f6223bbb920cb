// Stands in for the multiplayer framework's manager: the guest login and the server's store of
// battles, a file (ampwf_battles.txt under persistentDataPath) read at start and written on reports.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AMPWFManager : MonoBehaviour
{
	public static AMPWFManager Instance { get; internal set; }

	public bool multiplayerBlocked;
	public bool isLoggedInAsGuest;

	/// <summary>
	/// One battle a line, tab-separated, each field URI-escaped: state (waiting or played), score,
	/// primary data "seed;character", player name, ghost, and when played the duel score.
	/// </summary>
	public class Battle
	{
		public string state = "waiting", primaryData, name, ghost;
		public int score, duelScore;
	}

	private List<Battle> battles = new List<Battle>();
	private int fromEarlierRuns;
	private Battle challenge;

	private static string FilePath {
		get { return Path.Combine(Application.persistentDataPath, "ampwf_battles.txt"); }
	}

	internal void LogInAsGuest()
	{
		if (File.Exists(FilePath)) {
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] f = Array.ConvertAll(line.Split('\t'), Uri.UnescapeDataString);
				battles.Add(new Battle { state = f[0], score = int.Parse(f[1]), primaryData = f[2], name = f[3], ghost = f[4], duelScore = f.Length > 5 ? int.Parse(f[5]) : 0 });
			}
		}
		// Only battles recorded by earlier runs are offered as challenges.
		fromEarlierRuns = battles.Count;
		isLoggedInAsGuest = true;
		Debug.Log("AMPWF: logged in as Guest, " + battles.Count + " battles stored");
	}

	internal Battle TakeChallenge()
	{
		challenge = battles.GetRange(0, fromEarlierRuns).Find(b => b.state == "waiting");
		return challenge;
	}

	internal void ReportDuel(int score, string primaryData, string ghost)
	{
		if (primaryData == null) {
			challenge.state = "played";
			challenge.duelScore = score;
			Debug.Log("AMPWF: duel " + score + " against " + challenge.name + "'s " + challenge.score + ": " + (score > challenge.score ? "won" : score < challenge.score ? "lost" : "draw"));
			challenge = null;
		} else {
			// A new battle waits for an opponent.
			Record(score, primaryData, ghost);
		}
		Save();
	}

	internal void ReportHighscore(int score, string primaryData, string ghost)
	{
		int best = 0;
		foreach (Battle b in battles) best = Math.Max(best, b.score);
		if (score > best) {
			// A new high score waits as a challenge for the next run.
			Record(score, primaryData, ghost);
			Save();
		}
		Debug.Log("AMPWF: highscore " + score + (score > best ? " (new best)" : ", best " + best));
	}

	private void Record(int score, string primaryData, string ghost)
	{
		battles.Add(new Battle { score = score, primaryData = primaryData, name = "Guest", ghost = ghost });
	}

	private void Save()
	{
		File.WriteAllLines(FilePath, battles.ConvertAll(b => string.Join("\t", Array.ConvertAll(
			new string[] { b.state, b.score.ToString(), b.primaryData, b.name, b.ghost ?? "", b.duelScore.ToString() }, Uri.EscapeDataString))));
	}
}
