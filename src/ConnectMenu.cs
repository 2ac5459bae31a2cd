/*
 * Runs the multiplayer lobby screen. It picks Chinese or English text at start, keeps trying to
 * connect to Photon, lists rooms and lets a logged-in player join or create one, and also draws
 * account, password, settings and coin shop panels with immediate-mode GUI. Each frame, OnGUI
 * chooses one panel from a set of boolean flags and draws it through the window callbacks
 * LoginWindow, modifyPwdWindow, ShopWindow or connectMenu. Button handlers start web requests, and
 * their coroutines later set result flags that OnGUI reads on following frames. Once Photon
 * reports a joined room, the component enables RoomMultiplayerMenu and MultiplayerChat and
 * disables itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class ConnectMenu : Photon.MonoBehaviour
{
	/// <summary>
	/// Start sets this again from the system language; true selects the Chinese text for every
	/// label below.
	/// </summary>
	public static bool isChineseVersion = true;
	
	/// <summary>
	/// Index of the coin pack last chosen in ShopWindow, or -1 before any choice. ShopWindow sets
	/// it to 0, 1, 2, 5, 6 or 7.
	/// </summary>
	public static int nowBuyCoinIndex = -1;
	
	/// <summary>
	/// These shared labels stay empty until Start fills them with Chinese or English text.
	/// </summary>
	public static string backStr = string.Empty;
	public static string aboutStr = string.Empty;
	public static string helpStr = string.Empty;
	public static string sureStr = string.Empty;
	public static string exitStr = string.Empty;
	public static string loginStr = string.Empty;
	public static string alreadyAutoLoginStr = string.Empty;
	public static string regOutLoginStr = string.Empty;
	public static string openSoundStr = string.Empty;
	public static string closeSoundStr = string.Empty;
	public static string helpTitleStr = string.Empty;
	public static string aboutTitleStr = string.Empty;
	public static string settingsTitleStr = string.Empty;
	
	public static string forbidonNoticeStr = string.Empty;
	public static string notLoginNoticeStr = string.Empty;
	
	public static string exitTitleStr = string.Empty;
	
	public static string accountTitleStr = string.Empty;
	public static string pwdTitleStr = string.Empty;
	public static string nickNameTitleStr = string.Empty;
	public static string regBtnStr = string.Empty;
	public static string quickRegBtnStr = string.Empty;
	public static string playerNickNameStr = string.Empty;
	public static string regResultStr = string.Empty;
	public static string regFailedQuickRegStr = string.Empty;
	public static string regOKStr = string.Empty;
	public static string regFailedNickNameRepeatStr = string.Empty;
	public static string regWaitStr = string.Empty;
	
	
	/// <summary>
	/// Login failure text is split over two labels, which the login result panel draws on two
	/// lines.
	/// </summary>
	public static string loginFailed1Str = string.Empty;
	public static string loginOKStr = string.Empty;
	public static string loginFailed2Str = string.Empty;
	public static string loginFailed3Str = string.Empty;
	
	public static string sensitivityStr = string.Empty;
	/// <summary>
	/// The defaults here are English; Start overwrites them for either language.
	/// </summary>
	private string tmpCreateStr = "Create";
	private string tmpConnectStr = "Connecting...";
	private string tmpAppNameStr = "Special forces arena OL";
	private string tmpJoinStr = "Join";
	private string tmpNoRoomStr = "No rooms created...";
	private string tmpWrongVersionStr = "Version wrong! you need update it.";
	private string tmpCheckVersionStr = "Checking version now...";
	private string tmpDownloadErrStr = "Check version error";
	private string tmpCommentStr = "Please give me some suggestions and good comments, Thank you!";
	private string tmpShopName = "Coin Shop";
	private string tmpModifyWindowName = "修改密码";
	
	/// <summary>
	/// Order token built on each shop click: a number from 10 to 99 followed by the local time as
	/// yyyyMMddHHmmss, sixteen characters in all.
	/// </summary>
	private string nowBuyCPPar = string.Empty;
	
	private System.Random rnd = new System.Random ();
	
	private string rechargeCenterStr = "充值中心";
	private string modifyPwdStr = "修改密码";
	
	private int[] costRMB = {1,3,5,8,8,10,10,12,15,20};
	
	/// <summary>
	/// Text field contents for the login, register and password panels. Registration saves account
	/// and pwd to PlayerPrefs once the server accepts.
	/// </summary>
	private string account = "account";
	private string pwd = "pwd";
	private string oldPwd = string.Empty;
	private string newPwd = string.Empty;
	private string newPwd2 = string.Empty;
	
	private string nickName = string.Empty;
	
	
	public GUISkin guiSKin;
	
	public Texture2D blackScreen;
	
	private string newRoomName;
	
	[HideInInspector]
	public string playerName;
	
	public GUIStyle labelStyle;
	
	/// <summary>
	/// True from a join or create click until Photon reports success or failure. While set, it
	/// drives the black fade and hides most lobby buttons.
	/// </summary>
	[HideInInspector]
	public bool connectingToRoom;
	
	private RoomMultiplayerMenu pmn;
	
	private MultiplayerChat mc;
	
	
	/// <summary>
	/// Room list cached from Photon. Update refetches it whenever the number of rooms Photon
	/// reports differs from the cached length.
	/// </summary>
	private RoomInfo[] allRooms;
	
	private Vector2 scroll;
	
	
	/// <summary>
	/// Opacity of the black overlay, from 0 to 1, raised by fadeScreen while connectingToRoom is
	/// set.
	/// </summary>
	[HideInInspector]
	public float fadeValue;
	
	[HideInInspector]
	public int fadeDir;
	
	
	/// <summary>
	/// Panel flags read by OnGUI. The first set flag in OnGUI's order of checks wins, and the later
	/// panels are not drawn that frame.
	/// </summary>
	private bool isShowSetupWindow;
	private bool isShowAboutWindow;
	private bool isShowHelpWindow;
	private bool isShowMoreGameWindows;
	private bool isShowRechargeCenterWindows;
	private bool isShowLoginWindow;
	private bool isShowExitGameWindows;
	
	/// <summary>
	/// Purchase state is static, so every instance of this class shares it. isAskBuyCoinDialog
	/// makes ShopWindow ignore clicks until rechargeGUI clears it.
	/// </summary>
	public static bool isAskBuyCoinDialog = false;
	public static int nowBuyCoinNum = 0;
	
	public static bool isWaitingForReply = false;
	public static bool isBuyCoinSuccess = false;
	public static bool isNowGetResponse = false;
	public static bool isAskModifyPwdDialog = false;
	
	private float startBuyTime;
	
	private bool isStartRequest = false;
	
	private float lastConnect;
	
	
	private bool isShowModifyPwdWindow = false;
	
	
	/// <summary>
	/// Registration request cycle: isStartRegRequest is set on send and isResponseReg when the
	/// coroutine finishes. isRegWebErr tells a network error apart from a refusal by the server.
	/// </summary>
	private bool isStartRegRequest = false;
	
	
	private bool isRegSuccessful = false;
	private bool isResponseReg = false;
	private bool isRegWebErr = false;
	
	/// <summary>
	/// isLoginSuccessful gates joining and creating rooms. OnGUI also forces it true every frame
	/// while PlayerPrefs holds isRegAndLogin = 1.
	/// </summary>
	private bool isLoginSuccessful = false;
	private bool isResponseLogin = false;
	private bool isStartLoginRequest = false;
	
	private bool isLoginWebErr = false;
	
	
	
	
	/// <summary>
	/// isForbidenWord holds the result of the last join or create check in connectMenu.
	/// isRegForbidenWord holds the last nickname check at registration.
	/// </summary>
	private bool isForbidenWord = false;
	private bool isRegForbidenWord = false;
	
	
	/// <summary>
	/// Password change request cycle, following the same pattern as the registration flags.
	/// </summary>
	private bool isStartModifyRequest = false;
	
	private bool isModifySuccessful = false;
	private bool isResponseModify = false;
	private bool isModifyWebErr = false;
	
	
	
	/// <summary>
	/// If left unset in the Inspector, the first shop click fills this from the IAPObj scene
	/// object.
	/// </summary>
	public IAPTools iapTools;
	
	/// <summary>
	/// Hidden at start and again on every OnGUI call, so it stays off while the lobby is shown.
	/// </summary>
	public GameObject FireBtn;
	
	/// <summary>
	/// Base address for the account pages; each request appends a page path and escaped query
	/// values.
	/// </summary>
	public string serverURL = "http://203.0.113.10:5001";
	
	void Start()
	{
		// These five keys are written as 1 on every launch and saved at once.
		PlayerPrefs.SetInt("isOpenPaiJiPao",1);
		PlayerPrefs.SetInt("isOpenLaiFu",1);
		PlayerPrefs.SetInt("isOpenRPG",1);
		PlayerPrefs.SetInt("isOpenJuJi",1);
		PlayerPrefs.SetInt("isOpenMacGun",1);
		
		PlayerPrefs.Save();

		FireBtn.SetActive(false);
		
		
		
		
		// Only SystemLanguage.Chinese selects the Chinese text; any other language gets English.
		if(Application.systemLanguage == SystemLanguage.Chinese)
		{
			isChineseVersion = true;
			
			tmpShopName = "充值中心";
			
			
		}
		else
		{
			isChineseVersion = false;
		}
		
		
		
		// A far clip plane of 1 makes the first child camera draw almost nothing behind the lobby
		// GUI. OnJoinedRoom raises it to 600 and OnLeftRoom sets it back.
		transform.GetChild(0).gameObject.camera.farClipPlane = 1f; // set some lobby scene settings
		
		
		// fetch the available rooms
		allRooms = PhotonNetwork.GetRoomList();
		if(isChineseVersion)
		{
			// make a random room name
			newRoomName = "房间名 " + UnityEngine.Random.Range(111,999);
			// A nickname saved by an earlier registration wins over a generated one. In this
			// branch nickName is also seeded, so the register form starts with it filled in.
			if(PlayerPrefs.HasKey("nickName"))
			{
				playerName = PlayerPrefs.GetString("nickName");
				nickName = playerName;
			}else
			{
				playerName = "玩家" + UnityEngine.Random.Range(111,999);
				nickName = "player" + UnityEngine.Random.Range(111,999);
			}
			
			tmpCreateStr = "创建房间";
			tmpConnectStr = "服务器连接中...";
			tmpAppNameStr = "3D王牌特种兵Online";
			tmpJoinStr = "加入";
			tmpNoRoomStr = "当前大厅没有房间";
			tmpWrongVersionStr = "您的版本过低，请升级...";
			tmpCheckVersionStr = "检测版本中...";
			tmpDownloadErrStr = "版本检测发送错误";
			tmpCommentStr = "请给我们一些建议和好评, 谢谢!";
			
			
			aboutStr = "游戏名称："+tmpAppNameStr+"\r\n游戏类型: 射击类\r\n应用类型: Android\r\n客服邮箱：support@studio.example\r\n";
			
			backStr = "返回";
			helpStr = "游戏帮助\r\n本游戏采用了独特的设计\r\n屏幕左下侧区域，控制角色行走\r\n屏幕右下侧区域，控制角色转向\r\n触摸开火按钮滑动屏幕进行射击\r\n触摸换弹夹按钮，进行填弹操作\r\n屏幕上方按钮可以切换所装备的枪\r\n商店中可以购买游戏金币\r\n祝您游戏愉快！";
			
			sureStr = "确定";
			exitStr = "是否退出游戏？";
			
			loginStr = "登录";
			alreadyAutoLoginStr = "已自动登录";
			regOutLoginStr = "注销登录";
			
			openSoundStr = "开启音乐";
			closeSoundStr = "关闭音乐";
			
			helpTitleStr = "帮助";
			aboutTitleStr = "关于";
			settingsTitleStr = "设置";
			
			modifyPwdStr = "修改密码";
			
			forbidonNoticeStr = "[输入含有屏蔽词，请重试]";
			notLoginNoticeStr = "未登录，无法加入或创建游戏，请先登录";
			
			exitTitleStr = "退出";
			
			accountTitleStr = "账号(不可包含空格)";
			pwdTitleStr = "密码(不可包含空格)";
			nickNameTitleStr = "\\u6635称(不可包含空格)";
			regBtnStr = "注册";
			quickRegBtnStr = "快速注册";
			playerNickNameStr = "玩家昵称:";
			regResultStr = "注册结果";
			regFailedQuickRegStr = "注册失败，请尝试快速注册";
			regOKStr = "注册成功，祝您游戏愉快";
			regFailedNickNameRepeatStr = "注册失败，存在重复账号或昵称，请尝试快速注册";
			regWaitStr = "请耐心等待片刻";
			
			loginFailed1Str = "登录失败，请重新尝试。你也可以直接加入游戏。";
			loginOKStr = "登录成功，祝您游戏愉快。";
			loginFailed2Str = "登录失败，账户和密码可";
			loginFailed3Str = "能错误或网络连接不畅。";
			
			sensitivityStr = "灵敏度";
		}
		else
		{
			// make a random room name
			newRoomName = "Room Name " + UnityEngine.Random.Range(111,999);
			// The English branch sets only playerName, so the nickname field of the register form
			// starts empty here.
			if(PlayerPrefs.HasKey("nickName"))
			{
				playerName = PlayerPrefs.GetString("nickName");
			}else
			{
				playerName = "Player" + UnityEngine.Random.Range(111,999);
			}
			
			tmpCreateStr = "create a room";
			tmpConnectStr = "server connecting...";
			tmpAppNameStr = "Special solider arena online (3D)";
			tmpJoinStr = "join";
			tmpNoRoomStr = "there is no room in the hall";
			tmpWrongVersionStr = "your version is too low, please update...";
			tmpCheckVersionStr = "test version...";
			tmpDownloadErrStr = "version detect send error";
			tmpCommentStr = "please give us some advice and praise,thank you!";
			
			aboutStr = "Name："+tmpAppNameStr+"\r\nType: FPS\r\nEMail：support@studio.example\r\n";
			
			backStr = "Back";
			helpStr = "Game help\r\nThis game uses a unique design\r\nThe left bottom of the screen area, control walking\r\nThe right bottom of the screen area, control rotation\r\nTouch the fire button on the right screen to shoot \r\nTouch the reload button, for reloading operation\r\nThe buttons on the top of the screen can switch the gun\r\nWish you have a happy time! ";
			
			sureStr = "Sure";
			exitStr = "Do you want exit game?";
			
			loginStr = "login";
			alreadyAutoLoginStr = "login ok";
			regOutLoginStr = "logout";
			
			openSoundStr = "open sound";
			closeSoundStr = "close sound";
			
			helpTitleStr = "help";
			aboutTitleStr = "about";
			settingsTitleStr = "setting";
			
			modifyPwdStr = "modify password";
			
			forbidonNoticeStr = "you enter a forbidden word, please try again.";
			notLoginNoticeStr = "Not logged in, can not join or create a game, please login first";
			
			exitTitleStr = "exit";
			
			accountTitleStr = "account(not contains Space)";
			pwdTitleStr = "password(not contains Space)";
			nickNameTitleStr = "Nick name(not contains Space)";
			regBtnStr = "reg";
			quickRegBtnStr = "quick register";
			playerNickNameStr = "nick name:";
			regResultStr = "register result";
			regFailedQuickRegStr = "register failed, try to use quick register";
			regOKStr = "register success";
			regFailedNickNameRepeatStr = "register failed, duplicate accounts or the nickname";
			regWaitStr = "please wait for a moment.";
			
			loginFailed1Str = "Login failed, please try again.";
			loginOKStr = "Login successfully, Wish you have a happy time.";
			loginFailed2Str = "Login failed, account or password can be";
			loginFailed3Str = "error or poor network connection.";
			
			sensitivityStr = "sensitivity";
		}
		
		// Both components sit on this GameObject and stay disabled until OnJoinedRoom turns them
		// on.
		pmn = GetComponent<RoomMultiplayerMenu>();
		mc = GetComponent<MultiplayerChat>();
		
		pmn.enabled = false;// disable the components on start
		mc.enabled = false;
		
		// Overrides the app title chosen above. For quDaoID 0 and 1 it sets the same title; any
		// other value keeps the earlier one.
		if(isChineseVersion)
		{
			switch(IAPTools.quDaoID)
			{
				case 0:
				tmpAppNameStr = "3D王牌特种兵Online";
				break;
				case 1:
				tmpAppNameStr = "3D王牌特种兵Online";
				break;
			}
			
			tmpCommentStr = "请给我们一些建议和好评, 谢谢!";
		}else
		{
			tmpAppNameStr = "Special solider arena online (3D)";
			tmpCommentStr = "please give us some advice and praise,thank you!";
		}
		
		// Loads the forbidenKey text asset from Resources and splits it on carriage returns.
		// MultiplayerChat.isHaveForbidenWord checks names against this array.
		TextAsset textFile = (TextAsset)Resources.Load("forbidenKey", typeof(TextAsset));
		
		MultiplayerChat.forbidenKeys = textFile.text.Split('\r');
		print("forbidenKeys "+MultiplayerChat.forbidenKeys.Length);
	    
		AdmobControl.Instance.showBanner();
	}
	
	// we try to reconnect in every 3 seconds if we have no connection
	// and update the available rooms
	void Update()
	{
		// Limits connection attempts to about one per 3 seconds while disconnected.
		float tryConnecTime = 3f;//try to connect server in every 3 seconds
		// we try to connect if the connection is not available in every 3 seconds
		if (!PhotonNetwork.connected)
		{
			// After a long gap, lastConnect is pulled to just before now so the loop below runs
			// only once. Example: lastConnect 0, Time.time 10, deltaTime 0.02. Since 10 - 3 > 0,
			// lastConnect becomes 9.98. The loop then calls ConnectUsingSettings once and moves
			// lastConnect to 12.98, and the next call waits until Time.time passes 12.98.
			if (Time.time - tryConnecTime > lastConnect)
			{
				lastConnect = Time.time - Time.deltaTime;
			}
		
			while (lastConnect < Time.time)
			{
				// The argument is the game version string; Photon matches players only with others
				// using the same version.
				PhotonNetwork.ConnectUsingSettings("v2.4");
				lastConnect += tryConnecTime;
			}
		}
		
		// Only the lengths are compared, so a fresh list is fetched when rooms appear or vanish.
		if(PhotonNetwork.connected && allRooms.Length != PhotonNetwork.GetRoomList().Length)// refresh available rooms
		{
			allRooms = PhotonNetwork.GetRoomList();
		}
	}
	
	/// <summary>
	/// Draws one lobby state per frame. The checks below run in priority order and most return
	/// early, so a state lower down shows only when no earlier one applies.
	/// </summary>
	void OnGUI()
	{
		if(FireBtn.activeSelf)
		{
			FireBtn.SetActive(false);
		}
		
		
		GUI.skin = guiSKin;
		
		fadeScreen();
		
		GUI.color = Color.white;
		GUI.depth = -2;
		
		// Until VersionControl has downloaded and approved the version, only a message box is
		// drawn. A failed download or an old version keeps it that way.
		if(VersionControl.isDownloadVersion)
		{
			if(VersionControl.isDownloadOK)
			{
				if(!VersionControl.isVersionOK)
				{
					GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-15, 250, 30), tmpWrongVersionStr,guiSKin.customStyles[1]);
					return;
				}

			}else
			{
				GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-15, 250, 30), tmpDownloadErrStr,guiSKin.customStyles[1]);
				return;
			}
			
		}else
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-15, 250, 30), tmpCheckVersionStr,guiSKin.customStyles[1]);
			return;
		}
		
		
		
		// Without a Photon connection, every later control is drawn disabled, but the panels still
		// appear.
		if(!PhotonNetwork.connected)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-15, 250, 30), tmpConnectStr,guiSKin.customStyles[1]);
			
			GUI.enabled = false;
		}else
		{
			GUI.enabled = true;
		}
		
		if(PhotonNetwork.room!=null && PhotonNetwork.connected) return; // do not render the gui if we are connetec to a room
		
		
		// The password change result replaces all other panels until OK is pressed.
		if(isResponseModify)
		{
			if(isModifySuccessful)
			{
				if(isChineseVersion)
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),"修改成功，祝您游戏愉快。");
				}else
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),"modify successful, wish you have a good time.");
				}
			}else 
			{
				if(isChineseVersion)
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+10, 320, 70),"修改失败，请重试。");
				}else
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+10, 320, 70),"modify failed, please try again.");
				}
			}
			
			// OK clears the request flags, closes the change window and resets the label of the
			// change button.
			if(GUI.Button(new Rect(Screen.width/2 - 35,(int)(Screen.height*0.75f),70,50), "OK"))
			{
				isStartModifyRequest = false;
				isResponseModify = false;
				isModifyWebErr = false;
				
				
				isShowModifyPwdWindow = false;
				isModifySuccessful = false;
				
				
				
				modifyPwdStr = "修改密码";
			}
			
			return;
		}
		
		
		if(isShowAboutWindow)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2, 250, 30), aboutStr,guiSKin.customStyles[1]);
			if(!connectingToRoom && GUI.Button(new Rect(Screen.width/2 - 35,(int)(Screen.height*0.75f),70,50), backStr))
			{
				isShowAboutWindow = false;
			}
			return;
		}
		
		if(isShowHelpWindow)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2, 250, 30), helpStr,guiSKin.customStyles[1]);
			if(!connectingToRoom && GUI.Button(new Rect(Screen.width/2 - 35,(int)(Screen.height*0.75f),70,50), backStr))
			{
				isShowHelpWindow = false;
			}
			return;
		}
		
		if(isShowExitGameWindows)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2, 250, 30), exitStr,guiSKin.customStyles[1]);
			if(!connectingToRoom)
			{
				if(GUI.Button(new Rect(Screen.width/2 - 35-70,(int)(Screen.height*0.75f),70,50), sureStr))
				{
					isShowExitGameWindows = false;
					
					
					Application.Quit();
				}
				
				if(GUI.Button(new Rect(Screen.width/2 + 35,(int)(Screen.height*0.75f),70,50), backStr))
				{
					isShowExitGameWindows = false;
				}
			}
			
			return;
		}
		
		// Side buttons for the shop and account. They are hidden while the password or shop panel
		// is open or a room join is in progress.
		if(!isShowModifyPwdWindow && !isShowRechargeCenterWindows && !connectingToRoom)
		{
			
			string loginGuiStr = String.Empty;
			
			if(GUI.Button(new Rect(10, Screen.height-420, 90, 60), tmpShopName))
			{
				isShowRechargeCenterWindows = true;
			}
			
			// A stored isRegAndLogin of 1 counts as logged in. Registration, login and quick
			// registration set it; logging out deletes the key and sets isQuickReg to 0.
			if(PlayerPrefs.HasKey("isRegAndLogin"))
			{
				if(PlayerPrefs.GetInt("isRegAndLogin")==1)
				{
					GUI.Label(new Rect(10, Screen.height-350, 90, 60), alreadyAutoLoginStr);
					
					// Reasserted each frame, so clearing isLoginSuccessful elsewhere has no
					// lasting effect while the key is 1.
					isLoginSuccessful = true;
					
					
					if(GUI.Button(new Rect(10, Screen.height-280, 90, 60), regOutLoginStr))
					{
						PlayerPrefs.DeleteKey("isRegAndLogin");
						
						PlayerPrefs.SetInt("isQuickReg", 0);
						
						PlayerPrefs.Save();
						
						isLoginSuccessful = false;
					}
					
					if(GUI.Button(new Rect(100, Screen.height-280, 90, 60), modifyPwdStr))
					{
						isShowModifyPwdWindow = true;
					}
				}
			}else
			{
				if(isShowLoginWindow)
				{
					loginGuiStr = backStr;
				}else
				{
					loginGuiStr = loginStr;
				}
				
				if(GUI.Button(new Rect(10, Screen.height-280, 70, 60), loginGuiStr))
				{
					isShowLoginWindow = !isShowLoginWindow;
				}
			}
		}
		
		
		
		// Registration result panel: a waiting label shows until the coroutine sets isResponseReg,
		// then one of three outcomes. It blocks all lower panels until dismissed.
		if(isStartRegRequest && !connectingToRoom)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-100, 250, 200), regResultStr,guiSKin.customStyles[1]);
			
			if(isResponseReg)
			{
				// A network error suggests quick registration instead. A server reply without "reg
				// ok" is reported as a duplicate account or nickname.
				if(isRegWebErr)
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),regFailedQuickRegStr);
				}else
				{
					if(isRegSuccessful)
					{
						GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),regOKStr);
					}else 
					{
						GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 390, 70),regFailedNickNameRepeatStr);
					}
				}
				
				if(GUI.Button(new Rect(Screen.width/2 - 35,(int)(Screen.height*0.75f),70,50), sureStr))
				{
					isStartRegRequest = false;
					isResponseReg = false;
					isRegWebErr = false;
					
					isShowLoginWindow = false;
				}
			}else
			{
				GUI.Label(new Rect(Screen.width/2-125, Screen.height/2+50, 250, 30), regWaitStr);
			}
			return;
		}
		
		// Login result panel with the same pattern; isLoginSuccessful here is the result from the
		// coroutine.
		if(isStartLoginRequest && !connectingToRoom)
		{
			GUI.Box(new Rect(Screen.width/2-125, Screen.height/2-100, 250, 200), loginStr,guiSKin.customStyles[1]);
			
			if(isResponseLogin)
			{
				if(isLoginWebErr)
				{
					GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),loginFailed1Str);
				}else
				{
					if(isLoginSuccessful)
					{
						GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),loginOKStr);
					}else 
					{
						GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+10, 320, 70),loginFailed2Str);
						GUI.Label(new Rect(Screen.width/2-160,Screen.height/2+50, 320, 70),loginFailed3Str);
					}
				}
				
				
				
				if(GUI.Button(new Rect(Screen.width/2 - 35,(int)(Screen.height*0.75f),70,50), sureStr))
				{
					isStartLoginRequest = false;
					isResponseLogin = false;
					isLoginWebErr = false;
					isShowLoginWindow = false;
				}
			}else
			{
				GUI.Label(new Rect(Screen.width/2-125, Screen.height/2+50, 250, 30), regWaitStr);
			}
			return;
		}
		
		
		// All windows use id 0; only one is drawn per frame because each branch returns.
		if(isShowLoginWindow && !connectingToRoom)
		{
			GUI.Window (0, new Rect (Screen.width/2 - 180, Screen.height/2 - 200, 360, 430), LoginWindow, loginStr);
			
			return;
		}
		
		
		if(isShowModifyPwdWindow && !connectingToRoom)
		{
			// The change window is hidden while a purchase is pending or its result is shown,
			// because these static flags are shared with the shop.
			if(!isAskModifyPwdDialog && !isWaitingForReply && !isNowGetResponse)
			{
				GUI.Window (0, new Rect (Screen.width/2 - 130, Screen.height/2 - 220, 340, 440), modifyPwdWindow, tmpModifyWindowName);
			}
			
			return;
		}
		
		// rechargeGUI is drawn after the shop window, so its result box lies over it.
		if(isShowRechargeCenterWindows && !connectingToRoom)
		{
			GUI.Window (0, new Rect (Screen.width/2 - 180, Screen.height/2 - 200, 360, 430), ShopWindow, tmpShopName);
			rechargeGUI();
			
			if(GUI.Button(new Rect(Screen.width - 130, Screen.height-70,120,60), backStr))
			{
				isShowRechargeCenterWindows = false;
			}
			return;
		}
		
		if(Screen.height <= 320)
		{
			GUI.Window (0, new Rect (Screen.width/2 - 240, Screen.height/2 - 180, 480, 390), connectMenu, tmpAppNameStr);
		}else
		{
			GUI.Window (0, new Rect (Screen.width/2 - 240, Screen.height/2 - 180, 480, 390), connectMenu, tmpAppNameStr);
		}
		
		// The bottom buttons appear only when no earlier panel has returned.
		if(!connectingToRoom)
		{
			if(GUI.Button(new Rect(Screen.width - 130, Screen.height-70,120,60),exitTitleStr))
			{
				isShowExitGameWindows = true;
			}
			

			if(GUI.Button(new Rect(10, Screen.height-70,70,60), helpTitleStr))
			{
				isShowHelpWindow = !isShowHelpWindow;
			}
			
			if(GUI.Button(new Rect(10, Screen.height-140,70,60), aboutTitleStr))
			{
				isShowAboutWindow = true;
			}
			
			if(GUI.Button(new Rect(10, Screen.height-210,70,60), settingsTitleStr))
			{
				isShowSetupWindow = true;
			}
		}
		
		
		
		
		// The settings panel shows a single sound toggle whose label names the action it will
		// take. Pressing it flips CanSound.isCanPlaySound and closes the panel.
		if(isShowSetupWindow && !connectingToRoom)
		{
			string soundStrVar = string.Empty;
			
			if(CanSound.isCanPlaySound)
			{
				soundStrVar = closeSoundStr;
			}else
			{
				soundStrVar = openSoundStr;
			}
			
			
			if(GUI.Button(new Rect(85, Screen.height-210, 70, 50), soundStrVar))
			{
				CanSound.isCanPlaySound = !CanSound.isCanPlaySound;
				
				isShowSetupWindow = false;
			}
		}
	}
	
	/// <summary>
	/// Draws the purchase outcome over the shop once isNowGetResponse is set. The back button on
	/// either outcome clears all four static purchase flags, so the shop accepts a new click.
	/// </summary>
	private void rechargeGUI()
	{
		if(isNowGetResponse)
		{
			// Screens 320 pixels tall or less get a taller box, 75% of the height instead of 70%.
			if(Screen.height <= 320)
			{
				GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.75f)), "");
			}else
			{
				GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.7f)), "");
			}
			
			if(isBuyCoinSuccess)
			{
				if(Screen.height <= 320)
				{
					GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.75f)), "");
				}else
				{
					GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.7f)), "");
				}
				
				GUI.Label(new Rect(Screen.width/2-100,Screen.height*1/5+60-20,200,50),"您已成功购买");
				// Shows the coin count of the pack chosen in ShopWindow.
				GUI.Label(new Rect(Screen.width/2-100,Screen.height*1/5+90-20,200,50),"道具名：金币"+nowBuyCoinNum);
				GUI.Label(new Rect(Screen.width/2-100,Screen.height*1/5+120-20,200,50),"道具数量：1");
				
				
				if(GUI.Button(new Rect(Screen.width/2 +65,Screen.height*1/5+270,70,50), "返回"))
				{
					isNowGetResponse = false;
					isBuyCoinSuccess = false;
					isWaitingForReply = false;
					isAskBuyCoinDialog = false;
				}
			}else
			{
				if(Screen.height <= 320)
				{
					GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.75f)), "");
				}else
				{
					GUI.Box(new Rect(Screen.width*1/5,Screen.height*1/5,(int)(Screen.width*0.6f),(int)(Screen.height*0.7f)), "");
				}
				
				GUI.Label(new Rect(Screen.width/2-100,Screen.height*1/5+60-20,250,50),"对不起，购买失败。");
				GUI.Label(new Rect(Screen.width/2-100,Screen.height*1/5+90-20,250,50),"请尝试重新购买或联系客服。");
				
				if(GUI.Button(new Rect(Screen.width/2 + 65,Screen.height*1/5+270,70,50), "返回"))
				{
					isNowGetResponse = false;
					isBuyCoinSuccess = false;
					isWaitingForReply = false;
					isAskBuyCoinDialog = false;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Waits for a purchase reply. A body containing "buy ok" adds nowBuyCoinNum to the saved
	/// playerMoney and writes it back; for example, 500 stored plus a 3000 pack gives 3500. On a
	/// network error it only prints the error.
	/// </summary>
	IEnumerator WaitForWWWDownload(WWW www)
	{
		print(" on loading "+www.progress);
		yield return www;
		if (www.error != null)
		{
			print("err = "+www.error);
		}
		else
		{
			print("read ok = "+www.text);
			
			if(www.text.Trim().Contains("buy ok"))
			{
				isNowGetResponse = true;
				isBuyCoinSuccess = true;
				isWaitingForReply = false;
				
				
				
				// With no saved value, the balance starts from 0 and is stored before the
				// addition.
				if(PlayerPrefs.HasKey("playerMoney"))
				{
					WhoKilledWho.playerMoney = PlayerPrefs.GetInt("playerMoney");
				}else
				{
					WhoKilledWho.playerMoney = 0;
					
					PlayerPrefs.SetInt("playerMoney", WhoKilledWho.playerMoney);
				}
				
				WhoKilledWho.playerMoney += nowBuyCoinNum;
				
				PlayerPrefs.SetInt("playerMoney", WhoKilledWho.playerMoney);


				
				isStartRequest = false;
			}else
			{
				isNowGetResponse = true;
				isBuyCoinSuccess = false;
				isWaitingForReply = false;
				
				isStartRequest = false;
			}
		}     
	}
	
	
	/// <summary>
	/// Waits for the registration page. On a body containing "reg ok", the typed account, password
	/// and nickname become the saved login and the shown player name, and isQuickReg is set to 0 so
	/// password change is allowed.
	/// </summary>
	IEnumerator WaitForWWWRegDownload(WWW www)
	{
		print(" on loading "+www.progress);
		yield return www;
		if (www.error != null)
		{
			print("err = "+www.error);
			isRegSuccessful = false;
			isResponseReg = true;
			isRegWebErr = true;
		}
		else
		{
			print("read ok = "+www.text);
			
			if(www.text.Trim().Contains("reg ok"))
			{
				isRegSuccessful = true;
				isResponseReg = true;
				isRegWebErr = false;
				
				playerName = nickName;
				
				PlayerPrefs.SetString("account", account);
				PlayerPrefs.SetString("pwd", pwd);
				PlayerPrefs.SetString("nickName", nickName);
				
				PlayerPrefs.SetInt("isRegAndLogin", 1);
				
				PlayerPrefs.SetInt("isQuickReg", 0);
				
				PlayerPrefs.Save();
			}else
			{
				isRegSuccessful = false;
				isResponseReg = true;
				isRegWebErr = false;
			}
		}     
	}
	
	
	/// <summary>
	/// Expects a reply of the form "login ok:nickname". For example, "login ok: Hero" splits into
	/// "login ok" and " Hero", and playerName becomes "Hero".
	/// </summary>
	IEnumerator WaitForWWWLoginDownload(WWW www)
	{
		print(" on loading "+www.progress);
		yield return www;
		if (www.error != null)
		{
			print("err = "+www.error);
			isLoginSuccessful = false;
			isResponseLogin = true;
			isLoginWebErr = true;
		}
		else
		{
			print("read ok = "+www.text);
			
			string[] resultContent = www.text.Split(':');
			
			if(resultContent[0].Contains("login ok"))
			{
				isLoginSuccessful = true;
				isResponseLogin = true;
				isLoginWebErr = false;
				
				playerName = resultContent[1].Trim();
				
				// Marks the player as logged in for later launches; OnGUI reads this key each
				// frame.
				PlayerPrefs.SetInt("isRegAndLogin", 1);
				
				PlayerPrefs.SetInt("isQuickReg", 0);
				
				PlayerPrefs.Save();
			}else
			{
				isLoginSuccessful = false;
				isResponseLogin = true;
				isLoginWebErr = false;
			}
		}     
	}
	
	
	/// <summary>
	/// Expects a reply of the form "modify ok:newpassword"; the part after the colon replaces pwd
	/// in memory and in PlayerPrefs.
	/// </summary>
	IEnumerator WaitForWWWModifyPwdDownload(WWW www)
	{
		print(" on loading "+www.progress);
		yield return www;
		if (www.error != null)
		{
			print("err = "+www.error);
			isModifySuccessful = false;
			isResponseModify = true;
			isModifyWebErr = true;
		}
		else
		{
			print("read ok = "+www.text.Split(':')[0]);
			
			string[] resultContent = www.text.Split(':');
			
			if(resultContent[0].Contains("modify ok"))
			{
				isModifySuccessful = true;
				isResponseModify = true;
				isModifyWebErr = false;
				
				
				pwd = resultContent[1].Trim();
				
				
				PlayerPrefs.SetString("pwd", resultContent[1]);

			}else
			{
				isModifySuccessful = false;
				isResponseModify = true;
				isModifyWebErr = false;
			}
		}     
	}
	
	/// <summary>
	/// Window callback for changing the password. Confirm sends the account with the old and new
	/// passwords to UserModifyPwd.aspx, and the coroutine reports the result to OnGUI.
	/// </summary>
	public void modifyPwdWindow(int windowsID)
	{
		
		
		GUILayout.Space(10);
		
		
		GUILayout.BeginVertical();
		
		GUILayout.Label(accountTitleStr);
		// The account, new and confirm fields cap input at 12 characters; the old password field
		// has no cap.
		account = GUILayout.TextField(account,12,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.Label("旧密码(不可包含空格)");
		oldPwd = GUILayout.TextField(oldPwd,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.Label("新密码(不可包含空格)");
		newPwd = GUILayout.TextField(newPwd,12,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.Label("再次确认密码(不可包含空格)");
		newPwd2 = GUILayout.TextField(newPwd2,12,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button("确认",GUILayout.Width(130),GUILayout.Height(50)))
		{
			// New and confirm must match after trimming, and neither new nor old may be blank. A
			// failing click sends nothing, and the hint at the bottom of the window explains why.
			if(!newPwd.Trim().Equals(newPwd2.Trim()) || newPwd.Trim().Equals(string.Empty) || oldPwd.Trim().Equals(string.Empty))
			{
				return;
			}else
			{
				// Quick-registered accounts are made only on the device, so no request is sent for
				// them.
				if(PlayerPrefs.GetInt("isQuickReg")==1)
				{
					return;
				}
				
				WWW www = new WWW(serverURL+"/UserModifyPwd.aspx?account="+WWW.EscapeURL(account.Trim())+"&pwd="+WWW.EscapeURL(oldPwd.Trim())+"&newPwd="+WWW.EscapeURL(newPwd.Trim()));
				StartCoroutine(WaitForWWWModifyPwdDownload(www));
				
				
				// These flags are set after StartCoroutine; the coroutine changes them only after
				// yielding on the request.
				isStartModifyRequest = true;
				isModifySuccessful = false;
				isResponseModify = false;
				isModifyWebErr = false;
			}
		}
		GUILayout.Space(35);
		
		if(GUILayout.Button("返回",GUILayout.Width(130),GUILayout.Height(50)))
		{
			isShowModifyPwdWindow = !isShowModifyPwdWindow;
			modifyPwdStr = "修改密码";
			
			isAskModifyPwdDialog = false;
		}
		
		GUILayout.EndHorizontal();
		
		
		// For quick-registered users, a notice replaces the validation hint. The early return
		// still closes the vertical group, so the layout calls stay paired.
		if(PlayerPrefs.GetInt("isQuickReg")==1)
		{
			GUILayout.Label("快速注册用户无法修改密码，请正式注册。");
			
			GUILayout.EndVertical();
			
			return;
		}
		
		
		
		if(!newPwd.Trim().Equals(newPwd2.Trim()) || newPwd.Trim().Equals(string.Empty) || oldPwd.Trim().Equals(string.Empty))
		{
			GUILayout.Label("两次输入的密码不一样或输入密码为空。");
		}
		
		
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Window callback listing six coin packs in two columns. Each click records the pack, clears
	/// the last result, builds an order token and asks IAPTools to buy the matching product.
	/// </summary>
	public void ShopWindow(int windowID)
	{
		GUILayout.Space(10);
		
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(15);
			
			
			GUILayout.BeginVertical();
			
			if(GUILayout.Button("1元 金币1000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				
				// nowBuyCoinIndex and the buyItem argument are separate numberings. This pack is 0
				// in both, but the right column uses indexes 5 to 7 with buyItem 3 to 5.
				nowBuyCoinIndex = 0;
				
				nowBuyCoinNum = 1000;
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				
				// Looked up by name on first use, so an object named IAPObj has to exist in the
				// scene at that point.
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(0);
			}
			
			if(GUILayout.Button("3元 金币3000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				nowBuyCoinIndex = 1;
				nowBuyCoinNum = 3000;
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(1);
			}
			
			if(GUILayout.Button("5元 金币6000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				
				nowBuyCoinIndex = 2;
				
				nowBuyCoinNum = 6000;
				
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(2);
			}
			
			
			GUILayout.EndVertical();
			
			GUILayout.Space(15);
			
			GUILayout.BeginVertical();
			
			if(GUILayout.Button("10元 金币12000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				
				nowBuyCoinIndex = 5;
				
				nowBuyCoinNum = 12000;
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(3);
			}
			
			
			
			
			
			
			if(GUILayout.Button("15元 金币20000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				
				nowBuyCoinIndex = 6;
				
				nowBuyCoinNum = 20000;
				
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(4);
			}
			
			
			
			
			
			
			if(GUILayout.Button("18元 金币25000",GUILayout.Width(130),GUILayout.Height(60)))
			{
				if(isAskBuyCoinDialog)
				{
					return;
				}
				
				isAskBuyCoinDialog = true;
				
				nowBuyCoinIndex = 7;
				
				nowBuyCoinNum = 25000;
				
				
				nowBuyCPPar = rnd.Next (10, 100).ToString() + System.DateTime.Now.ToString("yyyyMMddHHmmss");
				
				isNowGetResponse = false;
				isBuyCoinSuccess = false;
				
				if(iapTools == null)
				{
					iapTools = GameObject.Find("IAPObj").GetComponent(typeof(IAPTools)) as IAPTools;
				}
				
				iapTools.buyItem(5);
			}
			
			GUILayout.EndVertical();
			
			
			GUILayout.EndHorizontal();
			
			
			GUILayout.Label("金币可以购买武器，让你拥有强大的战斗力");
			
			// The first-purchase bonus note shows while playerFirstBuy is still 0 or unset.
			if(PlayerPrefs.GetInt("playerFirstBuy",0) == 0)
			{
				GUILayout.Label("首次充值，奖励1.8倍充值金额");
			}
	}
	
	
	/// <summary>
	/// Window callback with account, password and nickname fields and three actions: register on
	/// the server, quick register on the device, or log in on the server.
	/// </summary>
	public void LoginWindow(int windowID)
	{
		GUILayout.Space(10);
		
		
		GUILayout.BeginHorizontal();
		
		
		
		GUILayout.BeginVertical();
		
		GUILayout.Label(accountTitleStr);
		account = GUILayout.TextField(account,12,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.Label(pwdTitleStr);
		pwd = GUILayout.TextField(pwd,12,GUILayout.Width(300),GUILayout.Height(50));
		
		GUILayout.Label(nickNameTitleStr);
		nickName = GUILayout.TextField(nickName, 12,GUILayout.Width(300),GUILayout.Height(50));
		
		if(isRegForbidenWord)
		{
			GUILayout.Label(forbidonNoticeStr);
		}
		if(GUILayout.Button(regBtnStr,GUILayout.Height(50)))
		{
			// The nickname is checked against the forbidden list first; a match shows the notice
			// above and sends nothing.
			if(MultiplayerChat.isHaveForbidenWord(nickName))
			{
				isRegForbidenWord = true;
			}else
			{
				isRegForbidenWord = false;
			}
			
			if(isRegForbidenWord)
			{
				return;
			}else
			{
				// Blank fields get defaults before sending: the account becomes "user" plus a
				// number from 0 to 99999, the password copies the account, and the nickname
				// becomes "Player" plus a number. Spaces are stripped, so " a b " becomes "ab".
				if(account.Trim().Equals(string.Empty))
				{
					account = "user" + rnd.Next (0, 100000);
				}
				
				if(account.Trim().Contains(" "))
				{
					account = account.Replace(" ", string.Empty);
				}
				
				if(pwd.Trim().Equals(string.Empty))
				{
					pwd = account;
				}
				
				if(pwd.Trim().Contains(" "))
				{
					pwd = pwd.Replace(" ", string.Empty);
				}
				
				
				if(nickName.Trim().Contains(" "))
				{
					nickName = nickName.Replace(" ", string.Empty);
				}
				
				if(nickName.Trim().Equals(string.Empty))
				{
					nickName = "Player" + rnd.Next (0, 100000);
				}
				
				// Logs the request address without the password.
				print(serverURL+"/UserReg.aspx?account="+account.Trim()+"&nickName="+nickName.Trim());
				
				WWW www = new WWW(serverURL+"/UserReg.aspx?account="+WWW.EscapeURL(account.Trim())+"&pwd="+WWW.EscapeURL(pwd.Trim())+"&nickName="+WWW.EscapeURL(nickName.Trim()));
				StartCoroutine(WaitForWWWRegDownload(www));
				
				isStartRegRequest = true;
			}
			
			
			
		}
		// Quick registration creates an account on the device only: "user" plus a number from 0 to
		// 9999, with the same text as the password. It keeps a saved nickname or generates one and
		// marks the player logged in with isQuickReg = 1, which later blocks password change.
		if(GUILayout.Button(quickRegBtnStr,GUILayout.Height(50)))
		{
			isShowLoginWindow = false;
			
			account = "user" + rnd.Next (0, 10000);
			pwd = account;
			
			if(PlayerPrefs.HasKey("nickName"))
			{
				playerName = PlayerPrefs.GetString("nickName");
				nickName = playerName;
			}else
			{
				playerName = "player " + UnityEngine.Random.Range(111,999);
				nickName = playerName;
			}
			
			isLoginSuccessful = true;
			
			
			PlayerPrefs.SetString("account", account);
			PlayerPrefs.SetString("pwd", pwd);
			PlayerPrefs.SetString("nickName", nickName);
			
			
			PlayerPrefs.SetInt("isRegAndLogin", 1);
			
			PlayerPrefs.SetInt("isQuickReg", 1);
			
			PlayerPrefs.Save();
		}
		// Login sends the current fields and resets the result flags, so OnGUI shows the waiting
		// panel until the coroutine answers.
		if(GUILayout.Button(loginStr,GUILayout.Height(50)))
		{
			WWW www = new WWW(serverURL+"/UserLogin.aspx?account="+WWW.EscapeURL(account.Trim())+"&pwd="+WWW.EscapeURL(pwd.Trim()));
			StartCoroutine(WaitForWWWLoginDownload(www));
			
			isStartLoginRequest = true;
			
			isLoginSuccessful = false;
			isResponseLogin = false;
			isLoginWebErr = false;
		}
		
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}
	
	
	
	
	/// <summary>
	/// Main lobby window: a scroll list of rooms with player counts and join buttons, the player
	/// name, a room name field and a create button. Joining and creating both need
	/// isLoginSuccessful and names free of forbidden words. They then set connectingToRoom, so the
	/// screen fades until Photon answers.
	/// </summary>
	private void connectMenu(int id)
	{
		GUILayout.Space(15);
		
		scroll = GUILayout.BeginScrollView(scroll,GUILayout.Width(460),GUILayout.Height(200));
		
		foreach(RoomInfo ri in allRooms)//draw all currently room
		{
			if(allRooms.Length > 0)
			{
				GUILayout.BeginHorizontal();
				
				
				GUILayout.Label(ri.name);
				
				GUILayout.FlexibleSpace();
				
				GUILayout.Label(ri.playerCount + "/" + ri.maxPlayers);
				
				GUILayout.Space(100);
				if(GUILayout.Button(tmpJoinStr,GUILayout.Width(60),GUILayout.Height(50)))
				{
					// The early return first closes the row and the scroll view, so GUILayout's
					// begin and end calls stay paired.
					if(!isLoginSuccessful)
					{
						GUILayout.EndHorizontal();
						GUILayout.EndScrollView();
						return;
					}
					
					if(MultiplayerChat.isHaveForbidenWord(playerName))
					{
						isForbidenWord = true;
					}else
					{
						isForbidenWord = false;
					}
					
					if(!isForbidenWord)
					{
						PhotonNetwork.JoinRoom(ri.name);
						PhotonNetwork.playerName = playerName;
						connectingToRoom = true;
					}
				}
				
				GUILayout.EndHorizontal();
			}
		}
		
		// The empty-room message depends only on the array length, since the loop above drew no
		// rows.
		if(allRooms.Length == 0)
		{
			GUILayout.Label(tmpNoRoomStr);
		}
		
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Label(playerNickNameStr+playerName,GUILayout.Width(345),GUILayout.Height(35));
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		// The field accepts up to 35 characters, but the name is cut back to 12 each frame; a
		// 20-character name keeps its first 12.
		newRoomName = GUILayout.TextField(newRoomName,35,GUILayout.Width(345),GUILayout.Height(35)); //create a new room
		
		if(newRoomName.Length > 12)
		{
			newRoomName = newRoomName.Substring(0, 12);
		}
		
		GUILayout.FlexibleSpace();
		
		if(GUILayout.Button(tmpCreateStr,GUILayout.Width(80),GUILayout.Height(50)))
		{
			// This return also closes the open horizontal group first.
			if(!isLoginSuccessful)
			{
				GUILayout.EndHorizontal();
				return;
			}
			
			if(MultiplayerChat.isHaveForbidenWord(newRoomName) || MultiplayerChat.isHaveForbidenWord(playerName))
			{
				isForbidenWord = true;
			}else
			{
				isForbidenWord = false;
			}
			
			if(!isForbidenWord)
			{
				// Creates a visible, open room for up to 20 players under the typed name.
				PhotonNetwork.CreateRoom(newRoomName,true,true,20);
				PhotonNetwork.playerName = playerName;
				
				// Refreshes the cached list right after the create call.
				allRooms = PhotonNetwork.GetRoomList();
				
				connectingToRoom = true;
			}
		}
		
		GUILayout.EndHorizontal();
		
		if(isForbidenWord)
		{
			GUILayout.Label(forbidonNoticeStr);
		}
		
		if(!isLoginSuccessful)
		{
			GUILayout.Label(notLoginNoticeStr);
		}
		
		return;
	}
	
	/// <summary>
	/// Photon callback on entering a room: restores the normal draw distance, enables the room menu
	/// in a paused state along with the chat, and disables this component so its Update and OnGUI
	/// stop.
	/// </summary>
	void OnJoinedRoom()
	{
		print("Joined room: "+newRoomName);
		// reset the lobby scene settings
		connectingToRoom = false;
		transform.GetChild(0).gameObject.camera.farClipPlane = 600f;
		
		// enable components
		pmn.enabled = true;
		mc.enabled = true;
		
		pmn.isPaused = true;
		connectingToRoom = false;
		// disable this
		enabled = false;
	}
	
	
	/// <summary>
	/// While connectingToRoom is set, raises fadeValue by 15 per second, clamped to 1, and draws
	/// the black texture at that alpha over the screen. At 60 frames per second that is 0.25 per
	/// frame, so the overlay is opaque after four frames.
	/// </summary>
	private void fadeScreen()
	{
		if(connectingToRoom)
		{
			fadeDir = 1;
			
			fadeValue += fadeDir * 15 * Time.deltaTime;
			fadeValue = Mathf.Clamp01(fadeValue);
			
			GUI.color = new Color(1f, 1f, 1f, fadeValue);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackScreen);
		}
	}
	
	void OnJoinedLobby()
	{
		print("Joined master server");
	}
	
	/// <summary>
	/// Back in the lobby: the camera returns to the lobby clip distance and the room list is
	/// fetched again.
	/// </summary>
	void OnLeftRoom()
	{
		transform.GetChild(0).gameObject.camera.farClipPlane = 1f;
		allRooms = PhotonNetwork.GetRoomList();
		
		connectingToRoom = false;
	}
	/// <summary>
	/// A failed join or create clears connectingToRoom, which stops the fade and brings back the
	/// lobby buttons.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{
		print("Failed on connecting to room");
		connectingToRoom = false;
	}
	
	void OnPhotonCreateRoomFailed()
	{
		print("Failed on creating room");
		connectingToRoom = false;
	}
	
	void OnPhotonPlayerConnected()
	{
		print("Player connected");
	}
	
	/// <summary>
	/// On connecting, any room still held is left and the join state is reset.
	/// </summary>
	void OnConnectedToPhoton()
	{
		if(PhotonNetwork.room != null)// if we are connected to a room leave it
		{
			PhotonNetwork.LeaveRoom();
		}
		
		connectingToRoom = false;
	}
	
	void OnDisconnectedFromPhoton()
	{
	}
}
