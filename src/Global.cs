// The game's shared state and texts. Each string table holds one entry a language; 0 is English.
public static class Global {
	// mode and flow
	public static int typeGame = -1; // the mode applied, written only by mainscript.set_type_game
	public static bool connect_camera;
	public static int social_game;
	public static bool star_send; // a new total waits for the leaderboard

	// scores and levels, one entry a level of the map
	public static int num_score;
	public static int score_all_game;
	public static int[] num_score_level = new int[10];
	public static int[] num_star_level = new int[10];
	public static int select_level;
	public static int open_level = 1;

	// 0-3 the chosen tail, mane, accessory and body colour; 4-7 how many of each are unlocked
	public static int[] upgrade_game = new int[8];

	// options
	public static bool sound_onoff = true;
	public static bool music_onoff = true;

	// texts
	public static int Select_Language = 0;
	public static string[] str_alert = { "Quit" };
	public static string[] str_you_sure = { "Are you sure you want to leave?" };
	public static string[] str_quit = { "Quit" };
	public static string[] str_return = { "Return" };
	public static string[] str_lider = { "Leaderboard" };
	public static string[] str_inter_lider = { "Leader" };
	public static string[] str_excellent = { "Excellent" };
	public static string[] dialog_victory = { "Victory!" };
	public static string[] dialog_defeat = { "Defeat" };
	public static string[] str_yourscore = { "Your score" };
	public static string[] str_bestscore = { "Best score" };
	public static string[] text_newrecord = { "Record" };
	public static string[] txt_level = { "Level" };
	public static string[] txt_help = { "Help" };
	public static string[] txt_dialog1 = { "Aim" };
	public static string[] txt_dialog2 = { "Shoot" };
	public static string[] txt_dialog3 = { "Match" };
	public static string[] txt_dialog4 = { "Win" };
	public static string[] txt_speech1 = { "Hold your finger on the screen to aim the launcher." };
	public static string[] txt_speech2 = { "Let go to shoot the bubble. It bounces off the walls." };
	public static string[] txt_speech3 = { "Bubbles of the same colour that touch pop together." };
	public static string[] txt_speech4 = { "Bubbles left hanging fall. Keep the field from reaching the launcher." };
	public static string[] txt_speech5 = { "Clear the field to win stars and gifts for your pony." };
	public static string[] txt_difficulty = { "Difficulty" };
	public static string[] txt_easy = { "Easy" };
	public static string[] txt_normal = { "Normal" };
	public static string[] txt_hard = { "Hard" };
	public static string[] str_dressup = { "Dress-up" };
	public static string[] str_dressup_help = { "Tap a counter to change that part of your pony." };
	public static string[] str_gift = { "Gift" };
	public static string[] str_dressup_gift = { "A new item for your pony is unlocked!" };
}
