using System;
using Facebook.Unity;
using AppodealAds.Unity.Api;
using Root;

/// <summary>
/// Holds the game's services. Put in the scene before anything asks for a service: its Awake
/// builds them, with itself as the behaviour that runs their coroutines.
/// </summary>
public class ServicesManager : Singleton<ServicesManager>
{
	/// <summary>
	/// Key prefix of the normal data.
	/// </summary>
	private const string DataNormalPrefix = "Normal_";

	/// <summary>
	/// Key prefix of the secure data.
	/// </summary>
	private const string DataSecurePrefix = "Secure_";

	/// <summary>
	/// Key of the cheat flag in the normal data.
	/// </summary>
	private const string ActiveCheatKey = "IsActiveCheat";

	private IJsonService m_Json;
	private IDataService m_DataNormal;
	private IDataService m_DataSecure;
	private LoginGuestModule m_LoginGuest;
	private LoginFacebookModule m_LoginFacebook;
	private IAnalyticEvent m_Analytic;
	private IScoreService m_Score;
	private ILeaderBoardService m_LeaderBoard;
	private IABTestService m_ABTest;

	/// <summary>
	/// The login the player uses now: the Facebook one once its sign-in succeeded, else the
	/// guest one.
	/// </summary>
	private ILoginService m_ActiveLogin;

	/// <summary>
	/// The login the player uses now.
	/// </summary>
	public static ILoginService Login()
	{
		return Instance.m_ActiveLogin;
	}

	public static IScoreService Score()
	{
		return Instance.m_Score;
	}

	public static ILeaderBoardService LeaderBoard()
	{
		return Instance.m_LeaderBoard;
	}

	public static IABTestService ABTest()
	{
		return Instance.m_ABTest;
	}

	/// <summary>
	/// Storage for what the player must not edit (user data, progress, bests).
	/// </summary>
	public static IDataService DataSecure()
	{
		return Instance.m_DataSecure;
	}

	/// <summary>
	/// Storage for the rest (level states, login names, tutorial, tests).
	/// </summary>
	public static IDataService DataNormal()
	{
		return Instance.m_DataNormal;
	}

	public static IAnalyticEvent Analytic()
	{
		return Instance.m_Analytic;
	}

	protected override void Awake()
	{
		base.Awake();
		if (Instance != this || m_DataNormal != null)
		{
			return;
		}

		m_Json = new UnityJsonModule();
		m_DataNormal = new PlayerPrefsDataModule(DataNormalPrefix, m_Json);
		m_DataSecure = new PlayerPrefsDataModule(DataSecurePrefix, m_Json);

		// The SDK is started here so a player still signed in from before is known at once.
		if (!FB.IsInitialized)
		{
			FB.Init(null, null, null);
		}
		m_LoginGuest = new LoginGuestModule(this, m_DataNormal);
		m_LoginFacebook = new LoginFacebookModule(this, m_DataNormal, m_Json);
		m_ActiveLogin = m_LoginFacebook.IsLoggedIn() ? (ILoginService)m_LoginFacebook : m_LoginGuest;

		m_Analytic = new LogAnalyticModule();
		m_Score = new ScoreModule(this, m_DataSecure);
		m_LeaderBoard = new LeaderBoardModule(this, m_Json);
		m_ABTest = new ABTestModule(m_DataNormal);
	}

	/// <summary>
	/// Whether a rewarded video is ready to show.
	/// </summary>
	public bool IsRewardLoaded()
	{
		return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
	}

	/// <summary>
	/// Saves that the cheat code was entered.
	/// </summary>
	public void SetActiveCheat()
	{
		m_DataNormal.SetObject(ActiveCheatKey, true);
	}

	/// <summary>
	/// Signs in with Facebook; on success the Facebook login becomes the one in use.
	/// </summary>
	public void LoginFacebook(Action<bool> callback)
	{
		m_LoginFacebook.Login(string.Empty, isSuccess =>
		{
			if (isSuccess)
			{
				m_ActiveLogin = m_LoginFacebook;
			}
			if (callback != null)
			{
				callback(isSuccess);
			}
		});
	}

	/// <summary>
	/// Signs in as a guest with a new nickname; on success the guest login becomes the one in use.
	/// </summary>
	public void LoginGuest(string name, Action<bool> callback)
	{
		m_LoginGuest.Login(name, isSuccess =>
		{
			if (isSuccess)
			{
				m_ActiveLogin = m_LoginGuest;
			}
			if (callback != null)
			{
				callback(isSuccess);
			}
		});
	}

	/// <summary>
	/// Whether the login in use is signed in with a name.
	/// </summary>
	public bool IsLoggedIn()
	{
		return m_ActiveLogin.IsLoggedIn();
	}
}
