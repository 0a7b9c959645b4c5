/*
 * Runs a single-scene Unity arcade game: the player aims a rotating launcher, fires a ball at
 * pooled target groups and scores by how close the shot lands to the target's centre line. Awake
 * and Start restore saved settings and counters from PlayerPrefs and may show a stored promotional
 * image first. Update then routes taps and the Android back key to ClickPosProc and
 * ClickPosProcUp, which act on the name of the collider under the pointer. A run moves through
 * GameState values via Game_Play, Target_Hit, Hit_Effect, Over and Score_Save. These share score,
 * combo, life and target fields and chain through coroutines, with PlayerPrefs and Google Play
 * Games holding progress, ads, ratings and purchases.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using ChartboostSDK;
using UnityEngine.Advertisements;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using CompleteProject;
using System.Text;

public class GameManger : MonoBehaviour
{
	/// <summary>
	/// Current screen or phase. Input handling, the back key and focus loss all branch on it, so
	/// every state change must also toggle the matching UI objects (see State_Start, State_Main,
	/// State_Stop).
	/// </summary>
	public GameState GS;

	public UnityAdsDemoRobust ADS;

    public Purchaser InApp;

	public Camera SubCamera;
	public Transform Ball_Transform;
	public Transform Direction_Transform;
	public Transform My_ADS_Scale_Transform;
    public Transform My_ADS_Close_Transform;
	public Transform[] Wall_Transform;
	public Rigidbody2D Ball_Rigidbody;

	/// <summary>
	/// One builder is reused for every label string; each use clears it with Remove(0, Length)
	/// before appending.
	/// </summary>
	public StringBuilder String_Sum = new StringBuilder ();
	public AnimationCurve Game_Curve;
	private TweenScale Button_Scale_Tween;
	public TweenPosition Planet_Position_Tween;
	public TweenPosition Camera_Position_Tween;
    public TweenPosition Evaluation_Position_Tween;
	public TweenRotation Direction_Rotation_Tween;
	public TweenRotation Ball_Rotation_Tween;
	public TweenScale Planet_Scale_Tween;
	public TweenScale Effect_Start_Scale_Tween;
	public TweenScale Effect_Ball_Scale_Tween;
	public TweenAlpha Score_Alpha_Tween;
	public TweenAlpha Alert_Alpha_Tween;
	public TweenAlpha Effect_Start_Alpha_Tween;
	public TweenAlpha Effect_Ball_Alpha_Tween;
    public TweenAlpha Evaluation_Alpha_Tween;
	public TweenAlpha[] Perferct_Alpha_Tween;
	public UISprite Sound_UI;
    public UISprite Exit_UI;
    public UISprite Network_UI;
	public UISprite[] Life_UI;
    public UISprite[] Evaluation_UI;
	public GameObject Start_Object;
	public GameObject Aid_Object;
	public GameObject Main_Object;
	public GameObject Stop_Object;
	public GameObject Game_Object;
    public GameObject Network_Object;
	public GameObject Exit_Object;
    public GameObject NoADS_Object;
    public GameObject Black_Object;
    public GameObject Evaluation_Object;
    public GameObject Evaluation_Thanks_Object;
	public GameObject Trail_Object;
	public GameObject Ball_Object;
	public GameObject Target_Object;
	public GameObject My_ADS_Object;
	public GameObject Planet_Object;
	public UILabel Score_Text;
	public UILabel Last_Score_Text;
	public UILabel[] Best_Text;
	public UILabel[] Perferct_Text;
	/// <summary>
	/// Holds the target-group objects; Start creates five under Game_Object, and Target_List tracks
	/// the items currently handed out.
	/// </summary>
	private MemoryPool pool = new MemoryPool ();
	public UITexture My_ADS_UI;
	public BoxCollider2D My_ADS_Collider;
	public ParticleSystem[] particle_System;
	public Color[] Particle_Color;
	public AudioSource[] Audio_Play;

	/// <summary>
	/// Index 0 is the raycast at press and index 1 the raycast at release; ClickPosProcUp compares
	/// them to decide whether a press was a click.
	/// </summary>
	private RaycastHit2D[] hit = new RaycastHit2D[2];
	/// <summary>
	/// Number of target groups to take from the pool for the next wave.
	/// </summary>
	public int Target_New_Number;
	public int Target_Number;
	public int Target_Layer_Number;
	public int Trigger_Number;
	/// <summary>
	/// Set to 1 at the start of each run.
	/// </summary>
	public float Target_Level;
	/// <summary>
	/// Width over height, computed in Awake so Start can place the side walls.
	/// </summary>
	public float Screen_Ratio;
	public bool Stop;
	private bool Audio_On;
	/// <summary>
	/// Becomes true on the first perfect hit of a run and stays true until Game_Play resets it, so
	/// only the first perfect in a run uses the fixed 5-point reward.
	/// </summary>
	private bool Perferct;
	/// <summary>
	/// Latch for the back key: Input.GetKey stays true every frame while held, so this lets a press
	/// act once until the key is released.
	/// </summary>
	private bool Back_Bt_Down;
    /// <summary>
    /// Set when the rewarded continue offer has been shown, limiting it to one per run.
    /// </summary>
    private bool ADS_Event = false;
    /// <summary>
    /// Gates all input in Update; it stays false until the startup promotional image is shown,
    /// fails to load, or is not needed.
    /// </summary>
    private bool ADS_Ready = false;
    /// <summary>
    /// Set by Score_Save only when a new best is reached, and cleared again at its end.
    /// </summary>
    private bool Evaluation_On = false;
    /// <summary>
    /// Only Alert[0] is read in this class: it keeps the new-best alert from playing more than once
    /// per run.
    /// </summary>
    private bool[] Alert = new bool[4]{ false, false, false, false };
	private string Image_Name;
	private string destination;
    private string Url_Link;
	/// <summary>
	/// While true, hits lower Target_Boss_HP instead of hiding the struck target.
	/// </summary>
	public bool Target_Boss = false;
	public Sprite[] Boss_Sprite;
	public Sprite[] Monster_Sprite;
    private int Score;
    private int Best;
    private int Combo;
    private int Combo_Max;
    private int Combo_Continue;
    private int Last_Score;
    /// <summary>
    /// Points awarded for the current hit: 1 for a normal hit, 5 for the first perfect, 3 + Combo
    /// for later perfects.
    /// </summary>
    private int Perferct_Number;
    /// <summary>
    /// Persisted count of game overs since the last interstitial.
    /// </summary>
    private int Over_Number;
    /// <summary>
    /// Persisted play count at which the no-ads offer was last shown; the next offer waits until
    /// Play_Number is 100 higher.
    /// </summary>
    private int NoADS_Number;
    private int Play_Number;
    /// <summary>
    /// Persisted count of rating prompts shown; 2 means the prompt is finished and never shown
    /// again.
    /// </summary>
    private int Evaluation_Number;
    private int Evaluation_Score_Number;
    /// <summary>
    /// Extra lives left in the run; Game_Play sets 1, so a run survives one miss before the
    /// game-over path.
    /// </summary>
    private int Life;
    /// <summary>
    /// Serves two roles: the boss's remaining hits while Target_Boss is true, and otherwise a
    /// counter of cleared waves that triggers a boss on reaching 4 in Hit_Effect.
    /// </summary>
    private int Target_Boss_HP;
    private float Target_Angle;
    private float Ball_Angle;
    private float Distance_Angle;

	private List<int> Touch_List = new List<int> ();
	private List<GameObject> Target_List = new List<GameObject> ();

    public GoogleAnalyticsV4 googleAnalytics;

	void Awake()
	{
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Screen_Ratio = (float)Screen.width / Screen.height;

		PlayGamesPlatform.DebugLogEnabled = true;
		// Makes Play Games the active Social platform; the casts to PlayGamesPlatform in
		// ClickPosProcUp depend on this.
		PlayGamesPlatform.Activate ();
	}

	void Start()
	{
		// A stored "Audio" value of 1 means muted; the key is missing on first launch, which reads
		// as 0 and so starts with sound on.
		if (PlayerPrefs.GetInt ("Audio") != 0)
		{
			Audio_On = false;
			AudioListener.volume = 0f;
			Sound_UI.spriteName = "Mute";
		}
		else
		{
			Audio_On = true;
			AudioListener.volume = 2f;
			Sound_UI.spriteName = "Sound-on";
		}
        
		// Places the side walls at plus and minus five times the aspect ratio; for a 1080x1920
		// screen the ratio is 0.5625, giving x = ±2.8125.
		Wall_Transform[0].position = Vector3.left * Screen_Ratio * 5;
		Wall_Transform[1].position = Vector3.right * Screen_Ratio * 5;

		Best = PlayerPrefs.GetInt ("Best");
		String_Sum.Remove (0, String_Sum.Length);
		String_Sum.Append ("B ");
		String_Sum.Append (Best);
		Best_Text [0].text = String_Sum.ToString ();
		Best_Text [1].text = String_Sum.ToString ();

		Last_Score = PlayerPrefs.GetInt ("Last_Score");
		Last_Score_Text.text = Last_Score.ToString ();

		Combo_Continue = PlayerPrefs.GetInt ("Combo_Continue");
		Combo_Max = PlayerPrefs.GetInt ("Combo_Max");

		NoADS_Number = PlayerPrefs.GetInt ("NoADS_Number");
		Play_Number = PlayerPrefs.GetInt ("Play_Number");
        Over_Number = PlayerPrefs.GetInt("Over_Number");
		Evaluation_Number = PlayerPrefs.GetInt ("Evaluation_Number");

		// Five target groups are pre-created; NewItem hands them out and RemoveItem or ClearItem
		// returns them.
		pool.Create (Target_Object, 5, Game_Object.transform);

		// On the very first launch no promotional image is shown and input is enabled at once;
		// later launches show the stored image if a name was saved.
		if (PlayerPrefs.GetInt ("First_Game") == 1)
		{
            Url_Link = PlayerPrefs.GetString("My_ADS_Link");
			Image_Name = PlayerPrefs.GetString ("My_Image_Name");
			if (Image_Name != String.Empty)
			{
				// "My_ADS" 0 loads the image from bundled Resources, otherwise from a file in
				// persistentDataPath; either path sets ADS_Ready when finished.
				if (PlayerPrefs.GetInt ("My_ADS") == 0)
				{
					StartCoroutine (Image_Show (Resources.Load (Image_Name) as Texture));
				}
				else
				{
					destination = "file://" + Path.Combine (Application.persistentDataPath, Image_Name);
					WWW www_Image = new WWW (destination);
					StartCoroutine (Image_Load (www_Image));
				}
			}
			else
			{
				ADS_Ready = true;
			}
		}
		else
		{
			PlayerPrefs.SetInt ("First_Game", 1);
			ADS_Ready = true;
		}
        
		// Signs in silently at startup when online; on success GameService pushes the stored best
		// and achievements.
		if(Application.internetReachability != NetworkReachability.NotReachable && Social.localUser.authenticated == false)
        {
			Social.localUser.Authenticate ((bool success) =>
			{
				if (success == true)
					GameService ();
			});
		}

        googleAnalytics.LogEvent("AppLaunch", "AppLaunch", string.Empty, 1);
    }

    /// <summary>
    /// Returns to the title screen: stops aiming, rewinds the planet tweens, sets the ball spinning
    /// slowly in a loop at its rest position, and hides every other panel.
    /// </summary>
    void State_Start()
    {
        GS = GameState.Start;
        
        Direction_Rotation_Tween.enabled = false;
        Planet_Position_Tween.ResetToBeginning();
        Planet_Position_Tween.enabled = false;
        Planet_Scale_Tween.ResetToBeginning ();
        Planet_Scale_Tween.enabled = false;
        Planet_Object.SetActive(true);

        Ball_Rotation_Tween.duration = 10f;
		Ball_Rotation_Tween.from.z = 0f;
		Ball_Rotation_Tween.style = UITweener.Style.Loop;
		Ball_Rotation_Tween.ResetToBeginning ();
		Ball_Rotation_Tween.Play ();
        Ball_Object.SetActive(true);
        // Rest position of the ball above the launcher; Hit_Effect and Ball_Reset use the same
        // offset.
        Ball_Transform.localPosition = Vector3.up * 2.15f;

        Start_Object.SetActive(true);
        Stop_Object.SetActive(false);
        Aid_Object.SetActive(false);
        Main_Object.SetActive(false);
        Black_Object.SetActive(false);
        Exit_Object.SetActive(false);
        Game_Object.SetActive(false);
    }

	/// <summary>
	/// Resumes play from the pause panel; also restores timeScale, which State_Stop set to 0.
	/// </summary>
	void State_Main()
	{
		GS = GameState.Main;

        Main_Object.SetActive(true);
        Game_Object.SetActive(true);
        Stop_Object.SetActive(false);

        Stop = false;
		Time.timeScale = 1;
	}

	void State_Stop()
	{
		GS = GameState.Stop;

        Main_Object.SetActive(false);
        Game_Object.SetActive(false);
        Stop_Object.SetActive(true);

        Stop = true;
		// Freezing timeScale also stops WaitForSeconds coroutines until State_Main or Back
		// restores it.
		Time.timeScale = 0;
	}

	/// <summary>
	/// Scores a ball hitting a target. The shot's accuracy is the angle between the target and the
	/// ball as seen from the launcher; under 3 degrees counts as perfect. It then updates combos
	/// and achievements, hides or damages the target, returns empty groups to the pool, and starts
	/// the score count-up and the hit effect.
	/// </summary>
	public void Target_Hit(Transform other)
	{
		// getAngle measures from the +y axis, so negating gives a counter-clockwise angle; a
		// target straight up reads 0 and one up-right at 45 degrees reads -45.
		Target_Angle = -getAngle (Direction_Transform.position.x, Direction_Transform.position.y, other.position.x, other.position.y);
		Ball_Angle = -getAngle (Direction_Transform.position.x, Direction_Transform.position.y, Ball_Transform.position.x, Ball_Transform.position.y);
		// Absolute difference of the two raw angles; no wrap-around at ±180 is applied.
		if (Target_Angle > Ball_Angle)
			Distance_Angle = Target_Angle - Ball_Angle;
		else
			Distance_Angle = Ball_Angle - Target_Angle;
		if (Audio_On) 
			Audio_Play [1].Play ();
		
		if (Distance_Angle < 3)
		{
			String_Sum.Remove (0, String_Sum.Length);
			String_Sum.Append ("}");
			// Repeat perfects build the combo: the second perfect of a run makes Combo 1 and worth
			// 4 points, the third Combo 2 and worth 5, and so on.
			if (Perferct == true)
			{
				Combo++;
				String_Sum.Append (" * ");
				String_Sum.Append (Combo);
				Perferct_Number = 3 + Combo;
			}
			else
			{
				Perferct = true;
				String_Sum.Append (" {");
				Perferct_Number = 5;
			}

			Perferct_Text[0].text = String_Sum.ToString ();

			String_Sum.Remove (0, String_Sum.Length);
			String_Sum.Append ("+ ~ ");
			String_Sum.Append (Perferct_Number);
			Perferct_Text [1].text = String_Sum.ToString ();

			for (int i = 0; i < Perferct_Alpha_Tween.Length; i++)
			{
				Perferct_Alpha_Tween[i].ResetToBeginning ();
				Perferct_Alpha_Tween[i].Play ();
			}

			// Combo_Continue is the persisted longest streak; only a new record reports, and only
			// for the highest tier it reaches.
			if (Combo > Combo_Continue)
			{
				Combo_Continue = Combo;
				PlayerPrefs.SetInt ("Combo_Continue", Combo_Continue);

				if (Combo_Continue >= 25)
					Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_25_ID", 100, delegate(bool succes){});
				else if (Combo_Continue >= 20)
					Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_20_ID", 100, delegate(bool succes){});
				else if (Combo_Continue >= 10)
					Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_10_ID", 100, delegate(bool succes){});
				else if (Combo_Continue >= 5)
					Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_5_ID", 100, delegate(bool succes){});
				else if (Combo_Continue >= 3)
					Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_3_ID", 100, delegate(bool succes){});
			}
			
			// Combo_Max goes up on every perfect hit and persists across runs, so it is a lifetime
			// total of perfects rather than a streak.
			Combo_Max++;
			PlayerPrefs.SetInt ("Combo_Max", Combo_Max);
			
			if (Combo_Max >= 50)
				Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_50_ID", 100, delegate(bool succes){});
			else if (Combo_Max >= 40)
				Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_40_ID", 100, delegate(bool succes){});
			else if (Combo_Max >= 30)
				Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_30_ID", 100, delegate(bool succes){});
			else if (Combo_Max >= 20)
				Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_20_ID", 100, delegate(bool succes){});
			else if (Combo_Max >= 10)
				Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_10_ID", 100, delegate(bool succes){});
		}
		else
		{
			// A non-perfect hit ends the streak and is worth 1 point, but Perferct stays true, so
			// the next perfect uses 3 + Combo.
			Combo = 0;
			Perferct_Number = 1;
		}

		Score_Alpha_Tween.ResetToBeginning ();
		Score_Alpha_Tween.Play ();
		// The ball is hidden at once; Hit_Effect brings it back at the rest position.
		Ball_Object.SetActive (false);

		Transform target_Parent = other.parent;
        // A boss is hit Target_Boss_HP times. The flag is cleared when HP reaches 0, and
        // Target_Move hides the defeated boss, which then leaves Target_List like any group.
        if (Target_Boss == true)
        {
            Target_Boss_HP--;
            if (Target_Boss_HP == 0)
                Target_Boss = false;
            target_Parent.GetComponent<Target_Move>().Target_Boss_Hit();
        }
        else
            other.gameObject.SetActive(false);

        // Once Target_Move's Target_Object_Length reports true, the group is hidden and handed
        // back to the pool, and Target_List shrinks; Hit_Effect spawns a new wave when the list is
        // empty.
        if (target_Parent.GetComponent<Target_Move>().Target_Object_Length() == true)
        {
            target_Parent.gameObject.SetActive(false);
            pool.RemoveItem(Target_List[Target_List.IndexOf(target_Parent.gameObject)]);
            Target_List.Remove(target_Parent.gameObject);
        }

		StartCoroutine ("Score_Up");
		StartCoroutine ("Hit_Effect");
	}

    /// <summary>
    /// Plays the hit particles and a 0.2 s camera tween, then returns the ball to rest and
    /// re-enables aiming 0.6 s after the hit. If every group has been cleared it spawns the next
    /// wave.
    /// </summary>
    IEnumerator Hit_Effect()
    {
        for (int i = 0; i < particle_System.Length; i++)
        {
            particle_System[i].Play();
        }

        Camera_Position_Tween.ResetToBeginning();
        Camera_Position_Tween.Play();

        yield return new WaitForSeconds(0.2f);

        Camera_Position_Tween.ResetToBeginning();
        Camera_Position_Tween.enabled = false;

        yield return new WaitForSeconds(0.1f);

        Trail_Object.SetActive(false);
        Ball_Transform.localPosition = Vector3.up * 2.15f;

        yield return new WaitForSeconds(0.3f);

        Ball_Object.SetActive(true);
        Direction_Rotation_Tween.enabled = true;

        if (Target_List.Count == 0)
        {
            // Wave counter: from 1 at game start, clears raise it to 2, 3, then 4, which spawns a
            // single boss with 3 hits. A defeated boss leaves it at 0, so three monster waves come
            // between bosses.
            Target_Boss_HP++;
            if (Target_Boss_HP >= 4)
            {
                Target_Number = UnityEngine.Random.Range(0, Boss_Sprite.Length);
                Target_Boss = true;
                Target_Boss_HP = 3;
                Target_New_Number = 1;
            }
            else
            {
                Target_Number = UnityEngine.Random.Range(0, Monster_Sprite.Length);
                // Random.Range with ints excludes the upper bound: monster type 0 spawns 2 to 4
                // groups, other types 1 to 4.
                if (Target_Number == 0)
                    Target_New_Number = UnityEngine.Random.Range(2, 5);
                else
                    Target_New_Number = UnityEngine.Random.Range(1, 5);
            }
            Target_Layer_Number = 1;

            for (int i = 0; i < Target_New_Number; i++)
                Target_List.Add(pool.NewItem());

            // Picks one random colour and copies it along the particle systems; the loop stops
            // before the last system, which Over uses for the miss effect, so that one keeps its
            // own colour.
            particle_System[0].startColor = Particle_Color[UnityEngine.Random.Range(0, Particle_Color.Length)];
            for (int i = 1; i < particle_System.Length - 1; i++)
                particle_System[i].startColor = particle_System[i - 1].startColor;
        }
    }

	/// <summary>
	/// Counts the score label up over the current hit's points in steps of 15% every 0.05 s; for 5
	/// points the running value goes 0.75, 1.5 and so on, passing 5 on the seventh step, and then
	/// the real Score is added.
	/// </summary>
	IEnumerator Score_Up ()
	{
		float Score_Float = 0;

		while (true)
		{
			Score_Float += Perferct_Number * 0.15f;
			Score_Text.text = ((int)Score_Float + Score).ToString ();
			yield return new WaitForSeconds (0.05f);
			if (Score_Float >= Perferct_Number)
			{
                Score += Perferct_Number;
				Score_Text.text = Score.ToString ();
				// Compares with the stored Best, which changes only in Score_Save, so the alert
				// fires the first time a run passes the previous best.
				if (!Alert[0])
				{
					if (Score > Best)
					{
						Alert [0] = true;
						Alert_Alpha_Tween.ResetToBeginning ();
						Alert_Alpha_Tween.Play ();
						Best_Text [1].text = string.Empty;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same count-up for the last-score label; with Last_Score 0 the first step already satisfies
	/// the exit test, so it ends after one wait.
	/// </summary>
	IEnumerator Last_Score_Up()
	{
		float Last_Score_Float = 0;

		while (true)
		{
			Last_Score_Float += Last_Score * 0.15f;
			Last_Score_Text.text = ((int)Last_Score_Float).ToString ();
			yield return new WaitForSeconds (0.05f);

			if (Last_Score_Float >= Last_Score)
			{
				Last_Score_Text.text = Last_Score.ToString ();
				break;
			}
		}
	}

	void Update ()
	{ 
		// Input is ignored until the startup image is settled, while the start effect tween is
		// running, and while a Chartboost view is on screen.
		if (ADS_Ready == true && Effect_Start_Scale_Tween.enabled == false)
        {
            if (Chartboost.isAnyViewVisible() == false)
            {
                if (Input.GetMouseButtonDown(0))
                    ClickPosProc(Input.mousePosition);
                else if (Input.GetMouseButtonUp(0))
                    ClickPosProcUp(Input.mousePosition);

                if (Application.platform == RuntimePlatform.Android && Evaluation_Object.activeSelf == false)
                {
                    if (Input.GetKey(KeyCode.Escape))
                    {
                        if (Back_Bt_Down == false)
                        {
                            Back_Bt_Down = true;

                            // The back key closes the topmost overlay first, in this order:
                            // network message, promotional image, thanks panel, no-ads offer; only
                            // when none is open does it act on the game state.
                            if (Network_Object.activeSelf == true)
                            {
                                Black_Object.SetActive(false);
                                Network_Object.SetActive(false);
                                Network_UI.spriteName = "Error";
                            }
                            else if (My_ADS_Object.activeSelf == true)
                            {
                                Black_Object.SetActive(false);
                                My_ADS_Object.SetActive(false);
                            }
                            else if (Evaluation_Thanks_Object.activeSelf == true)
                            {
                                Black_Object.SetActive(false);
                                Evaluation_Thanks_Object.SetActive(false);
                                if (GS != GameState.Start)
                                    State_Start();
                            }
                            else if (NoADS_Object.activeSelf == true)
                            {
                                Black_Object.SetActive(false);
                                NoADS_Object.SetActive(false);
                            }
                            else if (GS == GameState.Start)
                            {
                                if (Exit_Object.activeSelf == true)
                                {
                                    Black_Object.SetActive(false);
                                    Exit_Object.SetActive(false);
                                }
                                else
                                {
                                    Black_Object.SetActive(true);
                                    Exit_Object.SetActive(true);
                                    Exit_UI.spriteName = "quit";
                                }
                            }
                            else if (GS == GameState.Aid)
                            {
                                State_Start();
                            }
                            else if (GS == GameState.Main)
                            {
                                if (Direction_Rotation_Tween.enabled == true)
                                    State_Stop();
                            }
                            else if (GS == GameState.Stop)
                            {
                                State_Main();
                            }
                            else if (GS == GameState.Over)
                            {
                                // In the game-over state the back key only acts while the continue
                                // offer is open, where it declines it and saves the score, as the
                                // "No" button does.
                                if (Exit_Object.activeSelf == true)
                                {
                                    Score_Save();
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Back_Bt_Down == true)
                            Back_Bt_Down = false;
                    }
                }
            }
		}
	}

	/// <summary>
	/// Handles a press: finds the collider under the pointer and, if that button may be pressed
	/// now, keeps its TweenScale to shrink it. While an overlay is open only that overlay's buttons
	/// qualify; during play, a tap anywhere except Stop fires the ball instead.
	/// </summary>
	void ClickPosProc (Vector3 tPos)
	{
		Vector3 vWorldPos = SubCamera.ScreenToWorldPoint (tPos);
		// A zero-length 2D raycast returns the collider containing the point.
		hit[0] = Physics2D.Raycast (vWorldPos, Vector2.zero);

		bool IF = true;
		// Any press while the network message is open just closes it and does nothing else.
		if (Network_Object.activeSelf == true)
        {
			IF = false;
			Black_Object.SetActive(false);
			Network_Object.SetActive(false);
			Network_UI.spriteName = "Error";
		}
		else if (Evaluation_Object.activeSelf == true)
        {
            if (hit[0].collider.name.Substring(0, 4) != "Rate" && hit[0].collider.name != "Close")
                IF = false;
        }
        else if (Evaluation_Thanks_Object.activeSelf == true)
        {
            if (hit[0].collider.name != "Close")
                IF = false;
        }
        else if (My_ADS_Object.activeSelf == true)
        {
			if (hit[0].collider.name != "My_ADS" && hit[0].collider.name != "Close")
				IF = false;
        }
		else if (NoADS_Object.activeSelf == true || Exit_Object.activeSelf == true)
        {
			if (hit[0].collider.name != "Yes" && hit[0].collider.name != "No")
				IF = false;
        }
		else if (GS == GameState.Main)
        {
			if (hit[0].collider.name != "Stop")
            {
                IF = false;
                if (Direction_Rotation_Tween.enabled == true)
                    Ball_Move();
            }
		}

		if (IF == true)
        {
			// The scale tween may sit on the hit object or its parent; without one the press gets
			// no feedback and the release is ignored.
			Button_Scale_Tween = hit [0].transform.GetComponent<TweenScale> ();
            if (Button_Scale_Tween == null)
                Button_Scale_Tween = hit[0].transform.parent.GetComponent<TweenScale>();
		}

		if (Button_Scale_Tween != null)
		{
			if (Audio_On) 
				Audio_Play[0].Play ();

			// The promotional image plays the click sound but does not shrink.
			if (hit [0].collider.name != "My_ADS")
			{
				Button_Scale_Tween.style = UITweener.Style.Once;
                Button_Scale_Tween.from = Vector3.one;
				Button_Scale_Tween.to = Vector3.one * 0.9f;
				Button_Scale_Tween.duration = 0.05f;
				Button_Scale_Tween.delay = 0;
				Button_Scale_Tween.animationCurve = Game_Curve;
				Button_Scale_Tween.Play ();
			}
		}
	}

	/// <summary>
	/// Handles a release: if a press was captured, it restores the button and treats the pair as a
	/// click only when press and release land on the same object within 0.2 world units. The
	/// collider name then selects the action.
	/// </summary>
	void ClickPosProcUp (Vector3 tPos)
	{
		Vector3 vWorldPos = SubCamera.ScreenToWorldPoint (tPos);
		hit[1] = Physics2D.Raycast (vWorldPos, Vector2.zero);
		
		if (Button_Scale_Tween != null)
		{
			Button_Scale_Tween.ResetToBeginning ();
			Button_Scale_Tween.enabled = false;
			Button_Scale_Tween = null;

			if (Vector3.Distance (hit[0].point, hit[1].point) < 0.2f && hit[0].transform == hit[1].transform)
			{
                // Opens the rating panel with all stars empty and the Rate button shown inactive;
                // the last Evaluation_UI entry is the Rate button and the rest are stars.
                if (hit[1].collider.name == "Evaluation")
                {
                    Evaluation_Score_Number = 0;
                    Black_Object.SetActive(true);
                    Evaluation_Object.SetActive(true);

                    Evaluation_UI[Evaluation_UI.Length - 1].spriteName = "Rate_None";
                    for (int i = 0; i < Evaluation_UI.Length - 1; i++)
                        Evaluation_UI[i].spriteName = "Star_None";

                    Evaluation_Position_Tween.ResetToBeginning();
                    Evaluation_Position_Tween.Play();
                    Evaluation_Alpha_Tween.ResetToBeginning();
                    Evaluation_Alpha_Tween.Play();
                }
                else if (hit[1].collider.name == "Facebook")
                {
                    PlayerPrefs.SetInt("Facebook", 1);
                    Application.OpenURL("https://www.page.example/laserball");
                }
                else if (hit[1].collider.name == "My_ADS")
                {
                    Application.OpenURL(Url_Link);
                    Black_Object.SetActive(false);
                    My_ADS_Object.SetActive(false);
                }
                else if (hit[1].collider.name == "Close")
                {
                    Black_Object.SetActive(false);

                    // Close serves three overlays; the rating and thanks panels also return to the
                    // title screen when opened from the game-over flow.
                    if (My_ADS_Object.activeSelf == true)
                    {
                        My_ADS_Object.SetActive(false);
                    }
                    else if (Evaluation_Object.activeSelf == true)
                    {
                        Evaluation_Object.SetActive(false);
                        if (GS != GameState.Start)
                            State_Start();
                    }
                    else if (Evaluation_Thanks_Object.activeSelf == true)
                    {
                        Evaluation_Thanks_Object.SetActive(false);
                        if (GS != GameState.Start)
                            State_Start();
                    }
                }
                else if (hit[1].collider.name == "NoADS")
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        // A stored "NoADS" value other than 0 means ads were already removed, so
                        // the network panel is reused with the "overlap" sprite instead of buying
                        // again.
                        if (PlayerPrefs.GetInt("NoADS") == 0)
                        {
                            InApp.BuyNonConsumable();
                        }
                        else
                        {
                            Black_Object.SetActive(true);
                            Network_Object.SetActive(true);
                            Network_UI.spriteName = "overlap";
                        }
                    }
                    else
                    {
                        Black_Object.SetActive(true);
                        Network_Object.SetActive(true);
                    }
                }
                else if (hit[1].collider.name == "Rank")
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        if (Social.localUser.authenticated == true)
                        {
                            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                        }
                        else
                        {
                            Social.localUser.Authenticate((bool success) =>
                            {
                                if (success == true)
                                {
                                    GameService();
                                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                                }
                            });
                        }
                    }
                    else
                    {
                        Black_Object.SetActive(true);
                        Network_Object.SetActive(true);
                    }
                }
                else if (hit[1].collider.name == "Achievement")
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        if (Social.localUser.authenticated == true)
                        {
                            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
                        }
                        else
                        {
                            Social.localUser.Authenticate((bool success) =>
                            {
                                if (success == true)
                                {
                                    GameService();
                                    ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
                                }
                            });
                        }
                    }
                    else
                    {
                        Black_Object.SetActive(true);
                        Network_Object.SetActive(true);
                    }
                }
				else if (hit[1].collider.name == "Aid")
                {
                    GS = GameState.Aid;
                    Start_Object.SetActive(false);
                    Aid_Object.SetActive(true);
                    Planet_Object.SetActive(false);
                }
				else if (hit[1].collider.name == "Sound")
				{
					if (Audio_On)
					{
						Audio_On = false;
						AudioListener.volume = 0f;
						Sound_UI.spriteName = "Mute";
						PlayerPrefs.SetInt ("Audio", 1);
					}
					else
					{
						Audio_On = true;
						AudioListener.volume = 2f;
						Sound_UI.spriteName = "Sound-on";
						PlayerPrefs.SetInt ("Audio", 0);
					}
				}
                else if (hit[1].collider.name == "Restore")
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        InApp.RestorePurchases();
                    }
                    else
                    {
                        Black_Object.SetActive(true);
                        Network_Object.SetActive(true);
                    }
                }
                else if (hit[1].collider.name == "Start")
				{
					StartCoroutine ("Game_Play");
				}
				else if (hit[1].collider.name == "Stop")
				{
					if (GS == GameState.Main)
					{
						if (Direction_Rotation_Tween.enabled == true)
							State_Stop ();
					}
				}
				else if (hit[1].collider.name == "Resume")
				{
                    State_Main();
				}
				else if (hit[1].collider.name == "Back")
				{
					// Back is pressed on the pause panel, where timeScale is 0, so it must be
					// restored alongside the state change.
					State_Start ();
					Stop = false;
					Time.timeScale = 1;
				}
				else if (hit[1].collider.name == "Yes")
				{
                    // Yes means three things depending on what is open: buy no-ads for the no-ads
                    // offer, quit for the exit dialog on the title screen, or watch a rewarded ad
                    // for the continue offer after a game over.
                    if (NoADS_Object.activeSelf == true)
                    {
                        Black_Object.SetActive(false);
                        NoADS_Object.SetActive(false);
                        if (Application.internetReachability != NetworkReachability.NotReachable)
                        {
                            if (PlayerPrefs.GetInt("NoADS") == 0)
                            {
                                InApp.BuyNonConsumable();
                            }
                            else
                            {
                                Black_Object.SetActive(true);
                                Network_Object.SetActive(true);
                                Network_UI.spriteName = "overlap";
                            }
                        }
                        else
                        {
                            Black_Object.SetActive(true);
                            Network_Object.SetActive(true);
                        }
                    }
                    else if (Start_Object.activeSelf == true)
                    {
                        StartCoroutine("Quit");
                    }
                    else
                    {
                        StartCoroutine("Show_ADS");
                    }
				}
				else if (hit[1].collider.name == "No")
				{
                    Black_Object.SetActive(false);
                    if (NoADS_Object.activeSelf == true)
                    {
                        NoADS_Object.SetActive(false);
                    }
                    else
                    {
                        Exit_Object.SetActive(false);
                        // Declining the continue offer during a run finishes it; on the title
                        // screen, No only closes the exit dialog.
                        if (Start_Object.activeSelf == false)
                            Score_Save();
                    }
				}
                else if (hit[1].collider.name == "Rate")
                {
                    // Nothing happens until a star is chosen. Five stars opens the store page,
                    // fewer show the thanks panel; either way Evaluation_Number becomes 2 so the
                    // prompt never returns.
                    if (Evaluation_Score_Number > 0)
                    {
                        if (Evaluation_Score_Number == 5)
                        {
                            Application.OpenURL("market://details?id=com.example.laserball");
                            Black_Object.SetActive(false);
                            if (GS != GameState.Start)
                                State_Start();
                        }
                        else
                        {
                            Evaluation_Thanks_Object.SetActive(true);
                        }

                        Evaluation_Object.SetActive(false);
                        Evaluation_Number = 2;
                        PlayerPrefs.SetInt("Evaluation_Number", Evaluation_Number);
                    }
                }
                else if (hit[1].collider.name.Substring(0, 4) == "Rate")
                {
                    // Star buttons are named "Rate" plus a digit; "Rate3", for example, gives 3
                    // and lights the first three stars.
                    Evaluation_Score_Number = int.Parse (hit[1].collider.name.Substring(4, 1));

                    Evaluation_UI[Evaluation_UI.Length - 1].spriteName = "Rate";
                    for (int i = 0; i < Evaluation_UI.Length - 1; i++)
                    {
                        if (i < Evaluation_Score_Number)
                            Evaluation_UI[i].spriteName = "Star";
                        else
                            Evaluation_UI[i].spriteName = "Star_None";
                    }
                }
			}
		}
	}

    /// <summary>
    /// Restarts aiming after a lost life or a watched ad: clears the combo, spins the ball in from
    /// 270 degrees over 0.6 s at the rest position, then plays the ball effect and returns to the
    /// Main state.
    /// </summary>
    IEnumerator Ball_Reset()
    {
		Combo = 0;

		Ball_Rotation_Tween.duration = 0.6f;
		Ball_Rotation_Tween.from.z = 270f;
		Ball_Rotation_Tween.style = UITweener.Style.Once;
		Ball_Rotation_Tween.ResetToBeginning ();
		Ball_Rotation_Tween.Play ();

		Ball_Transform.localPosition = Vector3.up * 2.15f;
		Ball_Object.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        Effect_Ball_Scale_Tween.ResetToBeginning();
        Effect_Ball_Scale_Tween.Play();
        Effect_Ball_Alpha_Tween.ResetToBeginning();
        Effect_Ball_Alpha_Tween.Play();

        Direction_Rotation_Tween.enabled = true;
        GS = GameState.Main;
    }

	/// <summary>
	/// Starts a rewarded ad and waits for its result through the "ADS_On" preference, which is
	/// reset to 0 first and polled each frame. Nothing in this class writes 1 or 2; 1 continues the
	/// run through Ball_Reset, 2 reopens the continue offer.
	/// </summary>
	IEnumerator Show_ADS()
	{
        PlayerPrefs.SetInt("ADS_On", 0);
        ADS.ADS_Show();

        Black_Object.SetActive(false);
        Exit_Object.SetActive(false);

        while (true)
        {
            yield return null;
            if (PlayerPrefs.GetInt("ADS_On") == 1)
            {
                StartCoroutine("Ball_Reset");
                break;

            }
            else if (PlayerPrefs.GetInt("ADS_On") == 2)
            {
                Black_Object.SetActive(true);
                Exit_Object.SetActive(true);
                break;
            }
        }
	}

	/// <summary>
	/// Fires the ball: stops the aim rotation, makes the body dynamic and gives it 25 units per
	/// second along the launcher's up direction.
	/// </summary>
	void Ball_Move()
	{
		if (Audio_On) 
			Audio_Play [2].Play ();

		Direction_Rotation_Tween.enabled = false;
		Trail_Object.SetActive (true);
		Ball_Rigidbody.isKinematic = false;
		Ball_Rigidbody.velocity = Direction_Transform.TransformDirection (Vector3.up * 25f);
        Trigger_Number = 1;
    }

	/// <summary>
	/// Starts a run after a 0.8 s start effect: clears the pool and all run state, spawns the first
	/// wave and shows the game panels after another 1.1 s. Input stays blocked while
	/// Effect_Start_Scale_Tween runs, and taps fire only once aiming is enabled at the end.
	/// </summary>
	IEnumerator Game_Play ()
	{
		Effect_Start_Alpha_Tween.ResetToBeginning ();
		Effect_Start_Alpha_Tween.Play ();
		Effect_Start_Scale_Tween.ResetToBeginning ();
		Effect_Start_Scale_Tween.Play ();

		if (Audio_On) 
			Audio_Play [3].Play ();

        yield return new WaitForSeconds(0.8f);

        GS = GameState.Main;

        Target_List.Clear();
        pool.ClearItem();

        Score_Alpha_Tween.ResetToBeginning();
        Score_Alpha_Tween.enabled = false;
        Alert_Alpha_Tween.ResetToBeginning();
        Alert_Alpha_Tween.enabled = false;

        Planet_Position_Tween.ResetToBeginning();
        Planet_Position_Tween.Play();
        Planet_Scale_Tween.ResetToBeginning();
        Planet_Scale_Tween.Play();

        Ball_Rotation_Tween.duration = 1f;
        Ball_Rotation_Tween.from.z = 180f;
        Ball_Rotation_Tween.style = UITweener.Style.Once;
        Ball_Rotation_Tween.ResetToBeginning();
        Ball_Rotation_Tween.Play();

        for (int i = 0; i < Perferct_Alpha_Tween.Length; i++)
        {
            Perferct_Alpha_Tween[i].ResetToBeginning();
            Perferct_Alpha_Tween[i].enabled = false;
        }

        Score = 0;
        Combo = 0;
        Target_Level = 1;
        Life = 1;
        Score_Text.text = Score.ToString();
        String_Sum.Remove(0, String_Sum.Length);
        String_Sum.Append("B ");
        String_Sum.Append(Best);
        Best_Text[1].text = String_Sum.ToString();

        Perferct = false;
        ADS_Event = false;
        for (int i = 0; i < Alert.Length; i++)
            Alert[i] = false;

        // The first two runs ever played begin with a 3-hit boss; later runs begin with normal
        // monsters and wave counter 1.
        if (Play_Number < 2)
        {
            Target_Number = UnityEngine.Random.Range(0, Boss_Sprite.Length);
            Target_Boss = true;
            Target_Boss_HP = 3;
            Target_New_Number = 1;
        }
        else
        {
            Target_Number = UnityEngine.Random.Range(0, Monster_Sprite.Length);
            if (Target_Number == 0)
                Target_New_Number = UnityEngine.Random.Range(2, 5);
            else
                Target_New_Number = UnityEngine.Random.Range(1, 5);
            Target_Boss = false;
            Target_Boss_HP = 1;
        }

        Play_Number++;
        PlayerPrefs.SetInt("Play_Number", Play_Number);

        Target_Layer_Number = 1;
        for (int i = 0; i < Target_New_Number; i++)
            Target_List.Add(pool.NewItem());

        particle_System[0].startColor = Particle_Color[UnityEngine.Random.Range(0, Particle_Color.Length)];
        for (int i = 1; i < particle_System.Length - 1; i++)
            particle_System[i].startColor = particle_System[i - 1].startColor;

        for (int i = 0; i < Life_UI.Length; i++)
            Life_UI[i].spriteName = "Life";

        Start_Object.SetActive(false);

        yield return new WaitForSeconds(1.1f);

        Game_Object.SetActive(true);
        Main_Object.SetActive(true);

        Effect_Ball_Scale_Tween.ResetToBeginning();
        Effect_Ball_Scale_Tween.Play();
        Effect_Ball_Alpha_Tween.ResetToBeginning();
        Effect_Ball_Alpha_Tween.Play();
        
        Direction_Rotation_Tween.enabled = true;
    }

	/// <summary>
	/// Handles a miss. With a life left, it spends it and resets the ball. Otherwise, after 0.5 s,
	/// it may offer one rewarded continue and leave the saving to the Yes or No handler, or it
	/// calls Score_Save directly.
	/// </summary>
	IEnumerator Over ()
	{
        GS = GameState.Over;
        Ball_Object.SetActive(false);

        particle_System[particle_System.Length - 1].Play();

        yield return new WaitForSeconds(0.3f);

        Trail_Object.SetActive(false);

        if (Life != 0)
        {
            Life--;
            // Life is decremented first, so with one life the mark lands on Life_UI[0].
            Life_UI[Life].spriteName = "Remaining_Life";
            StartCoroutine("Ball_Reset");
        }
        else
        {
            yield return new WaitForSeconds(0.5f);

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (Advertisement.isReady("rewardedVideoZone") || AdColony.IsVideoAvailable(ADS.ADSMgr.zoneString_Android) == true)
                {
                    if (ADS_Event == false)
                    {
                        // The offer is skipped only when the rating prompt would be due, that is
                        // when it is still pending, the score beats the best and at least 5 runs
                        // were played, so Score_Save can show the rating panel instead.
                        if (Evaluation_Number >= 2 || Score <= Best || Play_Number < 5)
                        {
                            Black_Object.SetActive(true);
                            Exit_Object.SetActive(true);
                            Exit_UI.spriteName = "ads";
                            ADS_Event = true;
                            yield break;
                        }
                    }
                }
            }

            Score_Save();
        }
   	}

	/// <summary>
	/// Waits for the image download; on error the image is skipped and input is enabled.
	/// </summary>
	IEnumerator Image_Load(WWW www_Image)
	{
		yield return www_Image;
		if (www_Image.error == null)
		{
			StartCoroutine (Image_Show (www_Image.texture));
		}
		else
		{
			ADS_Ready = true;
		}
	}
	
	/// <summary>
	/// Shows the promotional overlay with the image scaled to 1100 wide at its own aspect ratio, so
	/// a 550x300 image gives a factor of 2 and 1100x600. The collider matches that size, and input
	/// is enabled only after the close button is placed one frame later.
	/// </summary>
	IEnumerator Image_Show(Texture texture)
	{
		Black_Object.SetActive (true);
		My_ADS_Object.SetActive (true);

		My_ADS_UI.mainTexture = texture;
		My_ADS_UI.MakePixelPerfect ();
		float Percent = 1100f / My_ADS_UI.width;
		My_ADS_UI.width = (int)(Percent * My_ADS_UI.width);
		My_ADS_UI.height = (int)(Percent * My_ADS_UI.height);
		My_ADS_Collider.size = My_ADS_UI.localSize;

		yield return null;

        // Places the close button at half the image size, negated and scaled by the parent's scale
        // ratio, then offset by 80 on x and y and -2 on z.
        My_ADS_Close_Transform.localPosition = (Vector3)My_ADS_UI.localSize * -0.5f * (My_ADS_Scale_Transform.localScale.x / 0.001199041f)
                                                + (Vector3)Vector2.one * 80 + Vector3.back * 2;

		ADS_Ready = true;
	}

	/// <summary>
	/// Finishes a run: stores and animates the last score, records a new best, then shows either
	/// the rating prompt or the usual end of run, which may show the no-ads offer and an
	/// interstitial and returns to the title screen.
	/// </summary>
	void Score_Save()
	{
        Last_Score = Score;
        StartCoroutine("Last_Score_Up");
        PlayerPrefs.SetInt ("Last_Score", Last_Score);

		if (Score > Best)
        {
            Evaluation_On = true;

            Best = Score;
            PlayerPrefs.SetInt ("Best", Best);

            String_Sum.Remove (0, String_Sum.Length);
            String_Sum.Append ("B ");
            String_Sum.Append (Best);
            Best_Text [0].text = String_Sum.ToString ();
            Best_Text [1].text = String_Sum.ToString ();

            // For a new best, only the highest achievement tier reached is reported here;
            // GameService reports every tier on sign-in.
            Social.ReportScore(Best, "LEADERBOARD_ID", (bool success) => { });

            if (Best >= 50)
                Social.ReportProgress ("ACHIEVEMENT_BEST_50_ID", 100, delegate(bool succes){});
            else if (Best >= 40)
                Social.ReportProgress ("ACHIEVEMENT_BEST_40_ID", 100, delegate(bool succes){});
            else if (Best >= 30)
                Social.ReportProgress ("ACHIEVEMENT_BEST_30_ID", 100, delegate(bool succes){});
            else if (Best >= 20)
                Social.ReportProgress ("ACHIEVEMENT_BEST_20_ID", 100, delegate(bool succes){});
            else if (Best >= 10)
                Social.ReportProgress ("ACHIEVEMENT_BEST_10_ID", 100, delegate(bool succes){});
        }

        // The rating prompt appears at most twice, only after a new best and only from the fifth
        // run on. This branch does not call State_Start; the Close and Rate handlers do it.
        if (Evaluation_Number < 2 && Evaluation_On == true && Play_Number >= 5)
        {
            Evaluation_Number++;
            PlayerPrefs.SetInt("Evaluation_Number", Evaluation_Number);
            Evaluation_Score_Number = 0;
            Black_Object.SetActive(true);
            Evaluation_Object.SetActive(true);

            Evaluation_UI[Evaluation_UI.Length - 1].spriteName = "Rate_None";
            for (int i = 0; i < Evaluation_UI.Length - 1; i++)
                Evaluation_UI[i].spriteName = "Star_None";

            Evaluation_Position_Tween.ResetToBeginning();
            Evaluation_Position_Tween.Play();
            Evaluation_Alpha_Tween.ResetToBeginning();
            Evaluation_Alpha_Tween.Play();
        }
        else
        {
            // With NoADS_Number 0, the offer appears at run 100 and raises the threshold to 100,
            // then appears again at 200; from run 300 on it no longer appears.
            if (Play_Number - 100 >= NoADS_Number && Play_Number < 300)
            {
                NoADS_Number += 100;
                Black_Object.SetActive(true);
                NoADS_Object.SetActive(true);
                PlayerPrefs.SetInt("NoADS_Number", NoADS_Number);
            }

            if (PlayerPrefs.GetInt("NoADS") == 0)
            {
                Over_Number++;
                // Without the no-ads purchase, every third game over shows an interstitial and
                // resets the count.
                if (Over_Number >= 3)
                {
                    Over_Number = 0;
                    Chartboost.showInterstitial(CBLocation.HomeScreen);
                }

                PlayerPrefs.SetInt ("Over_Number", Over_Number);
            }

            State_Start();
        }

        Evaluation_On = false;
	}
    
	/// <summary>
	/// Called after a successful sign-in; it pushes the stored best and reports every reached tier,
	/// not just the highest, so progress made while signed out is sent.
	/// </summary>
	void GameService()
	{
		PlayerPrefs.SetInt ("Social", 1);
        Social.ReportScore (Best, "LEADERBOARD_ID", (bool success) => {});
		
		if (Best >= 10)
			Social.ReportProgress ("ACHIEVEMENT_BEST_10_ID", 100, delegate(bool succes){});
		if (Best >= 20)
			Social.ReportProgress ("ACHIEVEMENT_BEST_20_ID", 100, delegate(bool succes){});
		if (Best >= 30)
			Social.ReportProgress ("ACHIEVEMENT_BEST_30_ID", 100, delegate(bool succes){});
		if (Best >= 40)
			Social.ReportProgress ("ACHIEVEMENT_BEST_40_ID", 100, delegate(bool succes){});
		if (Best >= 50)
			Social.ReportProgress ("ACHIEVEMENT_BEST_50_ID", 100, delegate(bool succes){});
		
		if (Combo_Max >= 10)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_10_ID", 100, delegate(bool succes){});
		if (Combo_Max >= 20)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_20_ID", 100, delegate(bool succes){});
		if (Combo_Max >= 30)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_30_ID", 100, delegate(bool succes){});
		if (Combo_Max >= 40)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_40_ID", 100, delegate(bool succes){});
		if (Combo_Max >= 50)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_MAX_50_ID", 100, delegate(bool succes){});
		
		if (Combo_Continue >= 3)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_3_ID", 100, delegate(bool succes){});
		if (Combo_Continue >= 5)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_5_ID", 100, delegate(bool succes){});
		if (Combo_Continue >= 10)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_10_ID", 100, delegate(bool succes){});
		if (Combo_Continue >= 20)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_20_ID", 100, delegate(bool succes){});
		if (Combo_Continue >= 25)
			Social.ReportProgress ("ACHIEVEMENT_COMBO_CONTINUE_25_ID", 100, delegate(bool succes){});
	}

	/// <summary>
	/// Returns the direction from (x1, y1) to (x2, y2) in degrees, with Atan2(dx, dy) so 0 is
	/// straight up and positive values lean toward +x.
	/// </summary>
	private float getAngle(float x1, float y1, float x2, float y2)
	{
		float rx = x2 - x1;
		float ry = y2 - y1;
		return Mathf.Atan2 (rx, ry) * Mathf.Rad2Deg;
	}

	void OnDestroy()
	{
		pool.Dispose ();
	}

	/// <summary>
	/// Waits one frame between scheduling the reminder notification and quitting.
	/// </summary>
	IEnumerator Quit()
	{
        LocalNotification_Push();
		yield return null;
        Application.Quit();
	}

	void OnApplicationFocus(bool Focus)
	{
        // A reminder is scheduled on every focus change; losing focus mid-aim pauses the run, but
        // not while the ball is in flight.
        LocalNotification_Push();

		if (Focus == false)
		{
            if (GS == GameState.Main)
            {
                if (Direction_Rotation_Tween.enabled == true)
                    State_Stop();
            }
        }
    }

    void LocalNotification_Push()
    {
        // LocalNotification.SendNotification schedules a reminder using the "Laserball" title,
        // "Go! Go!" text and a red colour.
        LocalNotification.SendNotification(1, 28800, "Laserball", "Go! Go!", new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
    }
}
