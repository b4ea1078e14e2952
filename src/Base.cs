/*
 * Holds the game's shared state in static fields: the player profile, the between-level reload
 * info, localized texts and achievements, plus the board catalogue on the instance. Awake builds
 * the save paths and restores ticket data from PlayerPrefs. Start loads or creates the board
 * array, then polls until profile.name is non-null, which GameLoad causes by decrypting or
 * creating the profile file. After that it applies pending income and damage kept in PlayerPrefs,
 * saves both files if either changed, and rolls quests. The money and price methods change the
 * profile only in memory and do not save it themselves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using UnityEngine.SocialPlatforms;

public class Base : MonoBehaviour
{
    /// <summary>
    /// A struct, so callers edit it in place through Base.profile; its default name is null, which
    /// Start and GameLoad use as the "not loaded yet" signal.
    /// </summary>
    public static MainData profile;
    public static ReloadInfo reloadInfo;
    /// <summary>
    /// Full paths under Application.persistentDataPath, set in Awake before Start or GameLoad read
    /// them.
    /// </summary>
    public static string fileProfile, fileBoards;
	/// <summary>
	/// Texture of the child of this object whose index equals the current board's number, picked in
	/// GameLoad.
	/// </summary>
	public static Texture curBoard;
	public static string[] texts;
	public static Achivment[] achivments;
	//interface
	public static float interfaceRatio;
	public static Base Instance;
	public GUISkin skin;
    /// <summary>
    /// Fifteen boards whose index equals Board.number; replaced wholesale by the array read from
    /// boards.bin when that file exists.
    /// </summary>
    public Board[] boards = new Board[15];
    [Serializable]
    public struct MainData
    {
        public string name;

        public int money;
        public long totalMoney;
		
		public int totalRun;
        public int totalLevelFinished;
        public int totalMoneyRepair;
        
        public float jumpAbility;
        public int priceAddJump;
        
        public int tricks;
        public int priceAddTricks;
        
        /// <summary>
        /// A copy of the Board struct, so HP changes must be written both here and into
        /// boards[number], as Start does.
        /// </summary>
        public Board currentBoard;
        public int currentSkin;
		
		public Hashtable locTimes;
		public bool[] achives;
		public bool iapOn;

        /// <summary>
        /// Zeroes the lifetime counters and allocates locTimes with capacity 10 and 35 achievement
        /// flags.
        /// </summary>
        public MainData(string _name, int _money, float _jumpAbility, int _priceAddJump, int _tricks, int _priceAddTricks, Board _currentBoard, int _currentSkin)
        {
            name = _name;
            money = _money;
            totalMoney = 0;
			totalRun = 0;
            totalLevelFinished = 0;
            totalMoneyRepair = 0;
            
            jumpAbility = _jumpAbility;
            priceAddJump = _priceAddJump;
            
            tricks = _tricks;
            priceAddTricks = _priceAddTricks;
            
            currentBoard = _currentBoard;
            currentSkin = _currentSkin;

            locTimes = new Hashtable(10);
			achives = new bool[35];
			iapOn = false;
        }
    }
	//achivments structure
	[Serializable]
	public struct Achivment
	{
		public string name;
		public string discription;
	}
	//board structure
    [Serializable]
    public struct Board
    {
        public bool isOpened;
        public int price;
        /// <summary>
        /// Defaults to 1000 and is clamped to 0..1000 when damage is applied in Start.
        /// </summary>
        public int HP;

        public float maxSpeed;
        public float[] deltaAngleCanting;
        public float turnability;

        public string text;
        public int feelRating;
        /// <summary>
        /// Also the child index of the Base object used to find this board's texture.
        /// </summary>
        public int number;
    }
    //reload into other level information struct
    public struct ReloadInfo
    {
        public Vector3 position;
        public Loder.Quests quest;
        public int route;
        //addition - needed in the next level for executing quests
        public Loder.Quests[] quests;
		public string[] questIcons;
		public int maxQuest;
		public float aspect;
		public int tickets, ticketsAdd;
		public long timeWait;
		public int secToAddTicket;
    }
    private void Awake()
    {
        //Settings from base level
        Instance = this;
		//intialize different widths(cell phone or tablet) screens
		interfaceRatio = Screen.height / 1536F;
        fileProfile = Application.persistentDataPath + "/" + "profile.bin";
        fileBoards = Application.persistentDataPath + "/" + "boards.bin";

        // PlayerPrefs has no long type, so timeWait is stored as a string and parsed; a
        // non-numeric string makes Convert.ToInt64 throw.
        reloadInfo.ticketsAdd = PlayerPrefs.GetInt("ticketsAdd",0);
		reloadInfo.timeWait = Convert.ToInt64(PlayerPrefs.GetString("timeWait","0"));
        reloadInfo.quests = new Loder.Quests[4];//3 + empty
		reloadInfo.questIcons = new string[]{"empty_quest","flags","deposit","time","bonus","avalanch","cups"};
        
        // check camera aspect
        reloadInfo.aspect = Camera.main.aspect;

        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    IEnumerator Start()
    {
        // The first run writes the default boards straight away, so every later run takes the load
        // branch.
        if (File.Exists(fileBoards))
        {
            boards = (Board[])Saver.BinaryLoad(fileBoards);
        }
        else
        {
            FirstBoardsSettings();
            Saver.BinarySave(boards, fileBoards);
        }

        // Clears the spawn position and sets route to -1 before any level reads them.
        reloadInfo.position = Vector3.zero;

        reloadInfo.route = -1;

		// Waits for GameLoad to fill the profile; the pending income and damage go to it, and
		// quests depend on totalLevelFinished.
		while(profile.name == null)
		{
			yield return new WaitForEndOfFrame();
		}
        // Income earned elsewhere waits in PlayerPrefs and is reset to 0 after being added, so it
        // is not counted twice.
        int income = PlayerPrefs.GetInt("Income", 0);
        if (income > 0)
        {
            AddMoney(income);
            PlayerPrefs.SetInt("Income", 0);
        }
        int damage = PlayerPrefs.GetInt("Damag", 0);
        if (damage > 0)
        {
            // For example, HP 300 with damage 450 gives -150, clamped to 0.
            int hp = Mathf.Clamp(profile.currentBoard.HP - damage, 0, 1000);
            profile.currentBoard.HP = hp;
            boards[profile.currentBoard.number].HP = hp;
            PlayerPrefs.SetInt("Damag", 0);
        }

        // The files are rewritten only when income or damage changed something.
        if (damage > 0 || income > 0)
        {
            Saver.BinarySave(boards, fileBoards);
            Saver.EncryptBinarySave<MainData>(profile, fileProfile);
        }
		// Runs only after the wait above, because quest tiers depend on the loaded
		// totalLevelFinished.
		SetQuests();
		Main_menu_start._mainMenu.CareerCalculate();
    }

	public IEnumerator GameLoad()
	{
		if (File.Exists(fileProfile))
		{
			profile = Saver.DecryptBinaryLoad<MainData>(fileProfile);
		}
		else
		{
			// The arguments are, in order: name, money, jumpAbility, priceAddJump, tricks,
			// priceAddTricks, starting board and skin.
			profile = new MainData("Rider", 99998888, 0, 500, 0, 300, boards[0], 0);
			for (int i = 0; i < profile.achives.Length; i++)
			{
				profile.achives[i] = false;
			}
			// Written at once, so the next launch takes the decrypt branch.
			Saver.EncryptBinarySave<MainData>(profile, fileProfile);
		}
		while(profile.name == null)
		{
			yield return new WaitForEndOfFrame();
		}
		// A language pref of 1, the default, picks English; any other value picks Russian.
		string file = PlayerPrefs.GetInt("language",1) != 1 ? "Russian.xml" : "English.xml";
		// texts and achivments are assigned only when each callback fires, so they stay null until
		// ReadXML delivers a value.
		StartCoroutine(Saver.ReadXML<string[]>(Path.Combine(Application.streamingAssetsPath, file), 
		                                       delegate(string[] value){ texts = value; } ));
		
		file = PlayerPrefs.GetInt("language",1) != 1 ? "Achivs_rus.xml" : "Achivs_eng.xml";
		StartCoroutine(Saver.ReadXML<Achivment[]>(Path.Combine(Application.streamingAssetsPath, file), 
		                                          delegate(Achivment[] value){ achivments = value; } ));
		// Counted once per GameLoad; it reaches disk on the next profile save.
		profile.totalRun++;
		curBoard = transform.GetChild(profile.currentBoard.number).renderer.material.mainTexture;
		Store._store.menuBoard[profile.currentSkin].renderer.material.mainTexture = curBoard;
	}

    /// <summary>
    /// Maps finished levels to a quest tier, fills quest slots 1 to 3, then reports the tier as an
    /// achievement.
    /// </summary>
    public void SetQuests()
    {
        int n = profile.totalLevelFinished;

        if (n < 4)
            reloadInfo.maxQuest = 1;
        else if (n < 11)
            reloadInfo.maxQuest = 2;
        else if (n < 21)
            reloadInfo.maxQuest = 3;
        else if (n < 41)
            reloadInfo.maxQuest = 4;
        else if (n < 71)
            reloadInfo.maxQuest = 5;
        else      
            reloadInfo.maxQuest = 6;

        // Starts at 1, so slot 0 keeps the default value 0.
        for (int i = 1; i < (reloadInfo.quests.Length); i++)
        {
            // The integer Range excludes its upper bound, so with 15 finished levels maxQuest is 3
            // and each slot gets 1, 2 or 3.
            reloadInfo.quests[i] = (Loder.Quests)UnityEngine.Random.Range(1, (reloadInfo.maxQuest + 1));
        }
		// A failing unlock call is only logged, so quests already rolled stay set; tier 1 unlocks
		// nothing.
		try
		{
			if (reloadInfo.maxQuest == 2)
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MAX_QUEST_2");
			else if (reloadInfo.maxQuest == 3)
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MAX_QUEST_3");
			else if (reloadInfo.maxQuest == 4)
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MAX_QUEST_4");
			else if (reloadInfo.maxQuest == 5)
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MAX_QUEST_5");
			else if (reloadInfo.maxQuest == 6)
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MAX_QUEST_6");
		}
		catch
		{
			Debug.LogError("Error PlayGameServices");
		}
    }

    /// <summary>
    /// All fifteen boards start at 1000 HP and closed, except board 0, which is open; prices rise
    /// with the index.
    /// </summary>
    private void FirstBoardsSettings()
    {
        for (int i = 0; i < 15; i++)
        {
            boards[i].HP = 1000;
            boards[i].isOpened = false;
        }

        boards[0].isOpened = true;

        boards[0].price = 100;
        boards[0].maxSpeed = 20;
        boards[0].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[0].turnability = 0.5f;

        boards[0].text = "Crane";
        boards[0].feelRating = 5;
        boards[0].number = 0;

        boards[1].price = 1500;
        boards[1].maxSpeed = 25;
        boards[1].deltaAngleCanting = new float[] { 0.35f, 0.65f };
        boards[1].turnability = 0.5f;

        boards[1].text = "Hell";
        boards[1].feelRating = 5;
        boards[1].number = 1;

        boards[2].price = 3500;
        boards[2].maxSpeed = 27;
        boards[2].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[2].turnability = 0.3f;

        boards[2].text = "Movie";
        boards[2].feelRating = 8;
        boards[2].number = 2;

        boards[3].price = 5000;
        boards[3].maxSpeed = 23;
        boards[3].deltaAngleCanting = new float[] { 0.3f, 0.7f };
        boards[3].turnability = 0.7f;

        boards[3].text = "Champion";
        boards[3].feelRating = 3;
        boards[3].number = 3;

        boards[4].price = 7000;
        boards[4].maxSpeed = 28;
        boards[4].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[4].turnability = 0.5f;

        boards[4].text = "King size";
        boards[4].feelRating = 5;
        boards[4].number = 4;

        boards[5].price = 10000;
        boards[5].maxSpeed = 30;
        boards[5].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[5].turnability = 0.2f;

        boards[5].text = "Freeze";
        boards[5].feelRating = 8;
        boards[5].number = 5;

        boards[6].price = 12000;
        boards[6].maxSpeed = 24;
        boards[6].deltaAngleCanting = new float[] { 0.1f, 0.9f };
        boards[6].turnability = 0.8f;

        boards[6].text = "T34";
        boards[6].feelRating = 1;
        boards[6].number = 6;

        boards[7].price = 15000;
        boards[7].maxSpeed = 29;
        boards[7].deltaAngleCanting = new float[] { 0.3f, 0.6f };
        boards[7].turnability = 0.6f;

        boards[7].text = "Leo";
        boards[7].feelRating = 6;
        boards[7].number = 7;

        boards[8].price = 17000;
        boards[8].maxSpeed = 30;
        boards[8].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[8].turnability = 0.4f;

        boards[8].text = "Sakura";
        boards[8].feelRating = 7;
        boards[8].number = 8;

        boards[9].price = 20000;
        boards[9].maxSpeed = 40;
        boards[9].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[9].turnability = 0.2f;

        boards[9].text = "Beauty";
        boards[9].feelRating = 9;
        boards[9].number = 9;

        boards[10].price = 22000;
        boards[10].maxSpeed = 28;
        boards[10].deltaAngleCanting = new float[] { 0.2f, 0.8f };
        boards[10].turnability = 0.9f;

        boards[10].text = "Flower";
        boards[10].feelRating = 2;
        boards[10].number = 10;

        boards[11].price = 25000;
        boards[11].maxSpeed = 34;
        boards[11].deltaAngleCanting = new float[] { 0.2f, 0.8f };
        boards[11].turnability = 0.4f;

        boards[11].text = "Forward";
        boards[11].feelRating = 6;
        boards[11].number = 11;

        boards[12].price = 29000;
        boards[12].maxSpeed = 60;
        boards[12].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[12].turnability = 0.1f;

        boards[12].text = "New Yorker";
        boards[12].feelRating = 10;
        boards[12].number = 12;

        boards[13].price = 34000;
        boards[13].maxSpeed = 45;
        boards[13].deltaAngleCanting = new float[] { 0.2f, 0.8f };
        boards[13].turnability = 0.9f;

        boards[13].text = "Moctezuma";
        boards[13].feelRating = 1;
        boards[13].number = 13;

        boards[14].price = 50000;
        boards[14].maxSpeed = 50;
        boards[14].deltaAngleCanting = new float[] { 0.4f, 0.6f };
        boards[14].turnability = 0.6f;

        boards[14].text = "Pink";
        boards[14].feelRating = 4;
        boards[14].number = 14;
    }

    /// <summary>
    /// totalMoney is a long running total that SpendMoney never lowers, so the tiers below track
    /// lifetime earnings.
    /// </summary>
    public void AddMoney(int add)
    {
        profile.money += add;
        profile.totalMoney += add;
		ShowAdOnStart.AddToEvent("EVENT_ID_MONEY_EARNED",(uint)add);
		// Every tier that totalMoney has reached is unlocked, so a jump from below 5000 to 60000
		// unlocks the 5000, 20000 and 50000 tiers.
		if(profile.totalMoney>=5000)
		{ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MONEY_5000");}
		if(profile.totalMoney>=20000)
		{ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MONEY_20000");}
		if(profile.totalMoney>=50000)
		{ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MONEY_50000");}
		if(profile.totalMoney>=100000)
		{ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_MONEY_100000");}
		// Requested on every call, whatever the amount.
		ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_FIRST_MONEY");
    }

    /// <summary>
    /// Lowers only the current balance; totalMoney keeps its value.
    /// </summary>
    public void SpendMoney(int spend)
    {
        profile.money -= spend;
    }

    public void AddPriceJump()
    {
        // The cast truncates: 500 becomes 650, then 845.
        profile.priceAddJump = (int)(profile.priceAddJump * 1.3f);
    }

    public void AddPriceTricks()
    {
        // The cast truncates: 300 becomes 510, then 867.
        profile.priceAddTricks = (int)(profile.priceAddTricks * 1.70f);
    }
}
