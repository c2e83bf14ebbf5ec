/*
 * Drives the Android-side services from a single per-frame method: banner and interstitial ads,
 * Google Play sign-in and score submission, the native quit dialog, and the on-screen player and
 * leaderboard avatars. Update calls GameApiAndroid, which reads Global.typeGame to choose between
 * showing the smart banner and showing the player avatar. The pre_game flag links an interstitial
 * load on screens below 5 with showing that ad and submitting the score once typeGame reaches 5.
 * Start must run first, because it binds the native helper and creates banner2, which every frame
 * relies on. Ad and connection callbacks only change flags or labels that later frames read, and
 * OnDestroy removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

using UnionAssets.FLE;

using TMPro;

public class Highscore : MonoBehaviour {
	/// <summary>
	/// Every score submit, top-score load and leaderboard lookup below uses this id.
	/// </summary>
	const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// ConnectSubmitScore sets this on its first call, whether or not that call connected.
	/// </summary>
	bool connect_started = false;
	bool init_google_play = false;

	/// <summary>
	/// Latch that keeps a held Escape key from opening the quit dialog on every frame; a key
	/// release or pressedNegative clears it.
	/// </summary>
	bool quit_one_send = false;
	float Time_AD = 0f;

	GoogleMobileAdBanner banner1;
	GoogleMobileAdBanner banner2;

	GUIStyle style;
	GUIStyle style2;

	/// <summary>
	/// The interstitial loaded callback sets this and the opened callback clears it. It decides
	/// whether to load a new ad or show the current one.
	/// </summary>
	bool IsInterstisialsAdReady;

	/// <summary>
	/// Each matching pressed* method raises its event with the dialog tag before doing its own
	/// handling.
	/// </summary>
	public static event System.Action<string> pressedPositiveEvent;
	public static event System.Action<string> pressedNegativeEvent;
	public static event System.Action<string> pressedNeutralEvent;

	/// <summary>
	/// Both labels start as "Player". avatar_player_enable makes the avatar visible only after a
	/// connect or disconnect callback has changed playerLabel.
	/// </summary>
	string playerLabel;
	string startPlayerLabel;
	/// <summary>
	/// Static native handle, assigned in Start only outside the editor. The dialog and toast
	/// methods likewise call it only outside the editor.
	/// </summary>
	static AndroidJavaObject jo;
	static AndroidJavaClass jc;

	public GameObject avatar;
    Texture defaulttexture;

    public GameObject namePlayerAndroid;
    public GameObject score;
    /// <summary>
    /// 0 means no interstitial round is pending. GameApiAndroid sets it to 1 when typeGame is below
    /// 5 and back to 0 after the typeGame 5 show-and-submit step.
    /// </summary>
    int pre_game = 0;
    /// <summary>
    /// Holds the scene's original avatar sprite. The Play player icon replaces it only while the
    /// avatar still shows this sprite, so the icon sprite is built once.
    /// </summary>
    Sprite startsprite;

	Vector3 v3Temp;

	public GameObject[] avatar_leader;

	void Start()
	{
		// Outside the editor, registers this object's name with the native helper. In the editor
		// jo stays null.
		if(gameObject != null && gameObject.name != null && !Application.isEditor){
			jc = new AndroidJavaClass("com.werplay.androidutilities.CallActivity");
			jo = jc.CallStatic<AndroidJavaObject>("getInstance");
			jo.Call("setObjectName", gameObject.name);
		}

		startPlayerLabel = playerLabel = "Player";

		// The leaderboard slots stay hidden until ActionScoreRequestReceived fills the first one.
		for(int i = 0; i < avatar_leader.Length; i++)
			avatar_leader[i].SetActive(false);
        
        if (avatar)
		{
			// Captured before the avatar is hidden, for the icon comparison in GameApiAndroid.
			startsprite = avatar.GetComponent<SpriteRenderer>().sprite;
			avatar.SetActive(false);
		}

		//AndroidAdMobController
		SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
		
		//interstitial ad events
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);

		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_ad_purchase_request", OnInAppRequest);

        // Creates banner2 at the bottom centre. GameApiAndroid calls B2Show or B2Hide on it every
        // frame, so it must exist before the first Update.
        SmartBottom();
        pre_game = 0;
        Global.social_game = 2;
    }

    /// <summary>
    /// Fills one reused field and returns it. Vector3 is a struct, so each caller receives its own
    /// copy.
    /// </summary>
    Vector3 vSetGetVector3(float x, float y, float z)
	{
		v3Temp.x = x;
		v3Temp.y = y;
		v3Temp.z = z;
		return v3Temp;
	}

    /// <summary>
    /// Started from pressedPositive when typegame is already 6; the app quits after a three-second
    /// delay.
    /// </summary>
    IEnumerator QuitGame()
	{
		yield return new WaitForSeconds(3);
		Application.Quit();
	}

    void OnDestroy()
	{
		// The static event outlives the scene, so its handler is always dropped.
		GooglePlayManager.ActionScoreRequestReceived -= ActionScoreRequestReceived;
		// Listeners are removed only from singletons that still exist. The connection check also
		// guards removal from the manager.
		if (!SA_Singleton<AndroidAdMobController>.IsDestroyed)
		{
			SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
			SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
			SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_ad_purchase_request", OnInAppRequest);
		}
		if (!SA_Singleton<GooglePlayConnection>.IsDestroyed)
		{
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);

			SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_submited", OnScoreSubmited);
		}
	}

	/// <summary>
	/// Moves the avatar and writes both texts even while it is hidden. It is activated only once
	/// playerLabel differs from the "Player" default.
	/// </summary>
	void avatar_player_enable(Vector3 pos, string sname, string sscore){
		if(avatar){
            if (startPlayerLabel != playerLabel){
                avatar.SetActive(true);
            }
			avatar.transform.position = pos;
			if(score)
				score.GetComponent<TextMeshPro>().text = sscore;
            if(namePlayerAndroid)
                namePlayerAndroid.GetComponent<TextMeshPro>().text = sname;
        }
    }

    void avatar_player_disable(){
		if(avatar)
			avatar.SetActive(false);
    }

     /// <summary>
     /// Runs once per frame. On platforms other than Android it returns false after the banner,
     /// avatar and ad steps, so the Play and Escape handling below run only on Android.
     /// </summary>
     bool GameApiAndroid()
    {
        Global.social_game = 2;
		// Example: with typeGame 5 the avatar sits 1.659 left of and 3.464 below the camera
		// centre; with typeGame 6 it keeps the same x offset but sits 3.464 above. Any other value
		// shows the banner and hides the avatar.
		if(Global.typeGame == 6 || Global.typeGame == 5){
			B2Hide(); //smart baner
            if (Global.typeGame == 5){
                avatar_player_enable(vSetGetVector3(Camera.main.transform.position.x - 1.659f, Camera.main.transform.position.y - 3.464f, avatar.transform.position.z), playerLabel, Global.score_all_game.ToString());
            }
            if (Global.typeGame == 6){
                avatar_player_enable(vSetGetVector3(Camera.main.transform.position.x - 1.659f, Camera.main.transform.position.y + 3.464f, avatar.transform.position.z), playerLabel, Global.score_all_game.ToString());
            }
        }else{
			B2Show();
			avatar_player_disable();
		}

		//show ins ad in level preview
		if (Global.typeGame < 5 && pre_game == 0){
			pre_game = 1;
			if(!IsInterstisialsAdReady)
				LoadInterstitialAd();
		}
		//submit score and show ins ad
		if (Global.typeGame == 5 && pre_game == 1)
		{
			if(IsInterstisialsAdReady){
				ShowInterstitialAd();
			}

			ConnectSubmitScore();
			pre_game = 0;
		}

		// Everything below needs the Play connection or the native helper.
		if (Application.platform != RuntimePlatform.Android)
			return false;

		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
			if(avatar.activeSelf){
                //avatar
                if (Input.GetMouseButtonDown(0))
                {
                    // A zero-direction ray from the touch's world point hits only the collider
                    // under the finger.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    if (hit.transform == avatar.transform){
                        SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI();
                    }
                }

				if (SA_Singleton<GooglePlayManager>.instance.player.icon != null)
                {
                    // Built at 150 pixels per unit. Comparing against startsprite stops a new
                    // sprite from being created on every frame.
                    if (avatar.GetComponent<SpriteRenderer>().sprite == startsprite)
                    {
                        Texture2D t = SA_Singleton<GooglePlayManager>.instance.player.icon;
                        Rect r = new Rect(0, 0, t.width, t.height);
                        avatar.GetComponent<SpriteRenderer>().sprite = Sprite.Create(t,r, new Vector2(0.5f, 0.5f), 150);
                    }
                }
            }

            //send score
            if (Global.star_send){
				SubmitScore(Global.score_all_game);
				Global.star_send = false;
			}
		}
			
        if (Input.GetKeyDown(KeyCode.Escape)){
            if (!quit_one_send)
            {
                // The localized texts fill the dialog: quit on the positive button, return on the
                // negative, leaderboard on the neutral. "Tag 002" is passed along with them.
                dialogBoxWithThreeButtons(Global.str_alert[Global.Select_Language], Global.str_you_sure[Global.Select_Language], Global.str_quit[Global.Select_Language], Global.str_return[Global.Select_Language], Global.str_lider[Global.Select_Language], string.Empty, "Tag 002");
                quit_one_send = true;
            }

			// Preloads an interstitial so that one may be ready if pressedPositive follows. This
			// is skipped when typegame is 6.
			if(GetComponent<mainscript>().typegame != 6 && !IsInterstisialsAdReady)
				LoadInterstitialAd();
		}

        // Releasing Escape re-arms the latch.
        if (Input.GetKeyUp(KeyCode.Escape))
            quit_one_send = false;
        return true;
    }

    void Update()
    {
        if (GameApiAndroid()) return;
    }

    #region MD5
    //String Value to Hash generation function
    public string Md5Sum(string input)
    {
        // Step 1, calculate MD5 hash from input
        MD5 md5 = MD5.Create();
        // ASCII encoding turns any non-ASCII character into '?' before hashing.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Step 2, convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" gives two zero-padded uppercase hex digits per byte, so the 16-byte digest
            // always yields 32 characters.
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }
    #endregion

    /// <summary>
    /// Casts the event data to string, shows it in a popup and reports a successful resolution back
    /// to the ad controller.
    /// </summary>
    void OnInAppRequest(CEvent e) {
		string productId = (string)e.data; 

		AN_PoupsProxy.showMessage("In App Request", "In App Request for product Id: " + productId + " received");
		SA_Singleton<AndroidAdMobController>.instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_SUCCESS);
	}

	void StartInterstitialAd() {
        //Called when the user wants to make any action, when he clicks a button for example.
        SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
	}

	void LoadInterstitialAd() {
        //This methods load InterstitialAd and show the InterstitialAd when it's loaded.
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}

	void ShowInterstitialAd() {
        //To manually show the InterstitialAd, if it's is loaded.
        SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}

	/// <summary>
	/// Each banner1 creator stores a new banner in banner1. The B1 methods and ChangePosToMiddle
	/// act on whichever banner was created last.
	/// </summary>
	void CreateBannerCustomPos() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (300, 100 , GADBannerSize.BANNER);
	}

	void CreateBannerUpperRight() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.UpperRight, GADBannerSize.BANNER);
	}

	void CreateBannerUpperCenter() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}

	void CreateBannerBottomLeft() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.LowerLeft, GADBannerSize.BANNER);
	}

	void CreateBannerBottomCenter() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.LowerCenter, GADBannerSize.BANNER);
	}

	void CreateBannerBottomRight() {		
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.LowerRight, GADBannerSize.BANNER);
	}

	void B1Hide() {
		banner1.Hide();
	}

	void B1Show() {
		banner1.Show();
	}

	void B1Refresh() {
		banner1.Refresh();
	}

	/// <summary>
	/// Destroys the banner through the controller by its id, then drops the reference, so a B1 call
	/// afterwards needs a new create first.
	/// </summary>
	void B1Destroy() {
		SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner1.id);
		banner1 = null;
	}

	///////////// banner 2/////
	void SmartTOP() {		
		banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
	}

	/// <summary>
	/// Start uses this creator for banner2.
	/// </summary>
	void SmartBottom() {		
		banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
	}

	/// <summary>
	/// GameApiAndroid calls B2Hide and B2Show every frame; both assume banner2 was created.
	/// </summary>
	void B2Hide() {
		banner2.Hide();
	}

	void B2Show() {
		banner2.Show();
	}

	void B2Refresh() {
		banner2.Refresh();
	}

	void B2Destroy() {
		SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner2.id);
		banner2 = null;
	}

	void ChangePosToMiddle() {
		banner1.SetBannerPosition(TextAnchor.MiddleCenter);
	}

	/// <summary>
	/// Does nothing while not connected; the score is not queued.
	/// </summary>
	void SubmitScore(int score) {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LEADERBOARD_ID, score);
        }
    }

	/// <summary>
	/// Moving playerLabel off "Player" lets the avatar show, with this text as its name.
	/// </summary>
	void OnPlayerDisconnected() {
		SA_StatusBar.text = "Player Disconnected";
		playerLabel = "Player Disconnected";
	}

	void OnPlayerConnected() {
		SA_StatusBar.text = "Player Connected";
        // Takes the label from the Play player name, then requests one top score for the current
        // time span and for displayCollection, which keeps its default value.
        playerLabel = SA_Singleton<GooglePlayManager>.instance.player.name;

        SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_ID, displayTime,  displayCollection,  1);
	}

	void OnConnectionResult(CEvent e) {
		GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
		SA_StatusBar.text = "Connection Resul:  " + result.code.ToString();
		Debug.Log(result.code.ToString());
	}

	/// <summary>
	/// After any submit result, reloads the top ten all-time scores both globally and among
	/// friends.
	/// </summary>
	void OnScoreSubmited(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		SA_StatusBar.text = "Score Submit Resul:  " + result.message;

		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 10);
		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS, 10);
	}


	void OnInterstisialsLoaded() {
		IsInterstisialsAdReady = true;
	}

	void OnInterstisialsOpen() {
		IsInterstisialsAdReady = false;
	}

	/// <summary>
	/// In the editor these dialog and toast methods do nothing. Elsewhere they pass every argument
	/// unchanged to the native method of the same name.
	/// </summary>
	public void dialogBoxWithThreeButtons(string title, string message, string positiveButtonText, string negativeButtonText, string neutralButtonText, string iconName, string Tag) {
		if(!Application.isEditor){
			jo.Call("dialogBoxWithThreeButtons", title, message, positiveButtonText, negativeButtonText, neutralButtonText, iconName, Tag);    
		}
	}

	public void dialogBoxWithTwoButtons(string title, string message, string positiveButtonText, string negativeButtonText, string iconName, string Tag) {
		if(!Application.isEditor){
			jo.Call("dialogBoxWithTwoButtons", title, message, positiveButtonText, negativeButtonText, iconName, Tag);    
		}
	}

	public void dialogBoxWithOneButton(string title, string message, string positiveButtonText, string iconName, string Tag) {
		if(!Application.isEditor){
			jo.Call("dialogBoxWithOneButton", title, message, positiveButtonText, iconName, Tag);    
		}
	}

	public void toastLong(string message){
		if(!Application.isEditor){
			jo.Call("toastLong", message);    
		}
	}
	 
	public void toastShort(string message){
		if(!Application.isEditor){
			jo.Call("toastShort", message);    
		}
	}

    #region LeaderBoards 

    GPLeaderBoard loadedLeaderBoard;
    GPCollectionType displayCollection;
    GPBoardTimeSpan displayTime = GPBoardTimeSpan.ALL_TIME;

    /// <summary>
    /// Fills the first leaderboard slot with the first global all-time score whose player the
    /// manager can resolve. If no score resolves, only the heading text is set.
    /// </summary>
    void ActionScoreRequestReceived(GooglePlayResult obj)
    {
        loadedLeaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID);
        if (loadedLeaderBoard == null) return;

        avatar_leader[0].SetActive(true);
		avatar_leader[0].transform.FindChild("txtleader").GetComponent<TextMeshPro>().text = Global.str_inter_lider[Global.Select_Language];
      
        List<GPScore> scores = loadedLeaderBoard.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
        foreach (GPScore score in scores){
            GooglePlayerTemplate leader = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(score.playerId);
            if (leader != null){
				avatar_leader[0].transform.FindChild("txtscore").GetComponent<TextMeshPro>().text = score.score.ToString();
				avatar_leader[0].transform.FindChild("txtname").GetComponent<TextMeshPro>().text = leader.name;

                if (leader.hasIconImage){
                    Texture2D t = leader.icon;
                    Rect r = new Rect(0, 0, t.width, t.height);
                    // Built at 200 pixels per unit against the player avatar's 150, so the same
                    // texture appears smaller here.
                    avatar_leader[0].GetComponent<SpriteRenderer>().sprite = Sprite.Create(t, r, new Vector2(0.5f, 0.5f), 200);
                }
                break;
            }
        }
    }
    #endregion

    public void ConnectSubmitScore()
    {
        // connect_started is set after the first attempt, so connect and the listeners are
        // registered at most once.
        if (!connect_started && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            AndroidNativeSettings.Instance.EnableGamesAPI = true;

            SA_Singleton<GooglePlayConnection>.instance.connect();
            SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
            SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
            SA_Singleton<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);
            GooglePlayManager.ActionScoreRequestReceived += ActionScoreRequestReceived;
            // If connect() has already finished by this point, this runs the connected handling
            // directly, so the label and top-score load still happen.
            if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
                OnPlayerConnected();
        }
        connect_started = true;
       
        // Runs on every call; if the connection is not up yet, SubmitScore drops the score.
        SubmitScore(Global.score_all_game);
    }
    
    /// <summary>
    /// Confirm button: saves the game first. If typegame is not 6, it switches to 6, shows a ready
    /// interstitial, submits the score and resets pre_game; if typegame is already 6, it starts the
    /// delayed quit.
    /// </summary>
    public void pressedPositive(string Tag)
    {
        if (pressedPositiveEvent != null)
        {
            pressedPositiveEvent(Tag);

        }
        gameObject.GetComponent<mainscript>().save_game();

		if(GetComponent<mainscript>().typegame != 6){
            GetComponent<mainscript>().typegame = 6;
            if(IsInterstisialsAdReady)
				ShowInterstitialAd();

            ConnectSubmitScore();
            pre_game = 0;
		}else{
            StartCoroutine("QuitGame");
        }
    }

    /// <summary>
    /// Re-arms the Escape latch so the next press can reopen the dialog.
    /// </summary>
    public void pressedNegative(string Tag)
    {
        if (pressedNegativeEvent != null)
        {
            pressedNegativeEvent(Tag);
        }
        quit_one_send = false;
    }

    /// <summary>
    /// Starts a connection if needed, but the leaderboard UI opens only if the state is already
    /// connected at this point.
    /// </summary>
    public void showLeaderBoard()
    {
        ConnectSubmitScore();
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI();
        }
    }

    public void pressedNeutral(string Tag)
    {
        if (pressedNeutralEvent != null)
        {
            pressedNeutralEvent(Tag);
        }
        showLeaderBoard();
    }
}
