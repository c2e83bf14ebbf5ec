// Stand-in for the Android plugin's Play Games services (a local player and a local leaderboard).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class GooglePlayConnectionResult { public int code; }

public class GooglePlayResult {
	public string message;
	public GooglePlayResult(string message) { this.message = message; }
}

public class GooglePlayerTemplate {
	public string playerId, name;
	public Texture2D icon;
	public bool hasIconImage;
}

public class GPScore {
	public string playerId;
	public long score;
}

public class GPLeaderBoard {
	public string id;
	public Dictionary<string, long> best = new Dictionary<string, long>();   // by player id
	// The lists as last loaded, by time span and collection.
	public Dictionary<string, List<GPScore>> lists = new Dictionary<string, List<GPScore>>();

	public List<GPScore> GetScoresList(GPBoardTimeSpan span, GPCollectionType collection) {
		List<GPScore> l;
		return lists.TryGetValue(span + "/" + collection, out l) ? l : new List<GPScore>();
	}

	// Best first, at most count; no dates or friends here, so every kept score counts for any span and collection.
	public void load(GPBoardTimeSpan span, GPCollectionType collection, int count) {
		List<GPScore> l = new List<GPScore>();
		foreach (KeyValuePair<string, long> kv in best)
			l.Add(new GPScore { playerId = kv.Key, score = kv.Value });
		l.Sort((x, y) => y.score.CompareTo(x.score));
		lists[span + "/" + collection] = l.GetRange(0, Math.Min(count, l.Count));
	}
}

public class GooglePlayConnection : EventDispatcher {
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	// Signs in the local player at once.
	public void connect() {
		if (state == GPConnectionState.STATE_CONNECTED) return;
		GooglePlayerTemplate p = new GooglePlayerTemplate { playerId = "local_player", name = "Player One", icon = new Texture2D(96, 96), hasIconImage = true };
		SA_Singleton<GooglePlayManager>.instance.sign_in(p);
		state = GPConnectionState.STATE_CONNECTED;
		Player.note("play games: signed in as " + p.name);
		dispatch("player_connected");
	}
}

public class GooglePlayManager : EventDispatcher {
	public static event Action<GooglePlayResult> ActionScoreRequestReceived;

	public GooglePlayerTemplate player;
	public Dictionary<string, GooglePlayerTemplate> players = new Dictionary<string, GooglePlayerTemplate>();
	public Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
	public int leaderboard_ui_opened;

	public static void reset_event() { ActionScoreRequestReceived = null; }

	public void sign_in(GooglePlayerTemplate p) { player = players[p.playerId] = p; }

	GPLeaderBoard board(string id) {
		GPLeaderBoard b;
		if (!boards.TryGetValue(id, out b)) boards[id] = b = new GPLeaderBoard { id = id };
		return b;
	}

	// Keeps the player's best.
	public void SubmitScoreById(string leaderboardId, long score) {
		if (player == null) return;   // not signed in: dropped
		GPLeaderBoard b = board(leaderboardId);
		long old;
		if (!b.best.TryGetValue(player.playerId, out old) || score > old) b.best[player.playerId] = score;
		Player.note("play games: score " + score + " submitted to " + leaderboardId);
		dispatch("score_submited", new GooglePlayResult("SUCCESS"));
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int count) {
		board(leaderboardId).load(span, collection, count);
		if (ActionScoreRequestReceived != null) ActionScoreRequestReceived(new GooglePlayResult("SUCCESS"));
	}

	// Null until a score of that board was kept or loaded.
	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		GPLeaderBoard b;
		return boards.TryGetValue(leaderboardId, out b) ? b : null;
	}

	public GooglePlayerTemplate GetPlayerById(string playerId) {
		GooglePlayerTemplate p;
		return playerId != null && players.TryGetValue(playerId, out p) ? p : null;
	}

	public void showLeaderBoardsUI() { leaderboard_ui_opened++; Player.note("play games: leaderboard UI opened"); }
}
