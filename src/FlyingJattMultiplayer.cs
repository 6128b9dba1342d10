/*
 * Runs a networked Unity race on top of GPGMultiplayer. When a room connects, it builds
 * networkPlayerData, a table keyed by network ID, and sends its own character choice. Once every
 * character is known, SendLevelData broadcasts the level number, game mode, characters and random
 * prefab indices, and the "Multiplayer" scene loads. When a scene whose name contains "level_"
 * loads in multiplayer mode, a coroutine adds the mode component, tiles the level and binds
 * spawned objects to participants. Ready and start packets gate the race, Update re-ranks racers
 * by x position every second, and a finish, knockout or room close leads to OnRaceFinished, which
 * rewards players and shows the score screen.
 */
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Privador;
using UIEnums = Privador.UI.UIEnums;
using UIScreenManager = Privador.UI.UIScreenManager;


public class FlyingJattMultiplayer : GPGMultiplayer {

	/// <summary>
	/// Raised with true and the display name after a successful login, and with false and fixed
	/// text after a failed one.
	/// </summary>
	public static event UnityEngine.Events.UnityAction<bool, string> OnGoogleLogin;
	/// <summary>
	/// Raised only when the local player is knocked out while at least two racers remain; it passes
	/// the count of racers still in the race and the leader's object.
	/// </summary>
	public static event UnityEngine.Events.UnityAction<int, GameObject> OnMyPlayerKnockedOut;

	/// <summary>
	/// Scene object whose PlayerSpawnList supplies the racer objects: slot 0 is always the local
	/// player, and slots 1 onward go to remote players in dictionary order.
	/// </summary>
	const string networPlayersParentObject = "Network Players";
	/// <summary>
	/// Seconds between broadcasting the 'F' start packet and starting the local intro, so peers can
	/// receive the packet first.
	/// </summary>
	const float startRaceWaitTime = 0.3f;

	/// <summary>
	/// Static, so it is shared across instances and scene loads. StartRace sets it and StopRace
	/// clears it; it gates standings updates and ends the CheckForRaceStart loop.
	/// </summary>
	public static bool IsRaceStarted = false;
	/// <summary>
	/// Stays empty until UpdateFinalStandings picks a win or loss text. OnRoomClosedEvent reads
	/// empty as "no result yet", and CreateMultiplayerlevel clears it for each new race.
	/// </summary>
	private string gameWonLostMessage = string.Empty;
	public string GameWonLostMessage{ get { return gameWonLostMessage; } }


	/// <summary>
	/// Prefab indices in spawn order. The sender fills it through GenerateLevelInfo and receivers
	/// fill it from the 'A' packet, so every peer tiles the same track.
	/// </summary>
	List<int> levelToGenerate = new List<int>();
	private EMultiplayerGameMode m_GameMode = EMultiplayerGameMode.Mode_Knockout;

	/// <summary>
	/// NetworkPlayer components of the remote racers, filled by CreateNeworkPlayers and emptied by
	/// RemoveNetworkPlayers.
	/// </summary>
	List<NetworkPlayer> lstNetworkPlayers = new List<NetworkPlayer>();


	LevelTiler m_Tiler = null;

	private static FlyingJattMultiplayer _instance = null;

	/// <summary>
	/// Returns the instance stored by the latest Awake, logging a warning and returning null when
	/// none exists.
	/// </summary>
	public static FlyingJattMultiplayer GetInstance{
		get{
			if (_instance == null) {
				Debug.LogWarning ("=> FlyingJattMultiplayer instance not found in the scene");
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance=this;
	}
	/// <summary>
	/// Only the component for the current mode is set, by CreateGameModeData;
	/// RemoveGameModeReferences destroys it when the race ends.
	/// </summary>
	MultiplayerKnockout multiplayerKnockoutRef = null;
	Multiplayer1v1_Time multiplayer1v1_TimeRef = null;
	Multiplayer1V1 multiplayer1v1Ref = null;


	/// <summary>
	/// Finds the tiler by tag only once, then hands it to LevelHandler so CreateLevel's call
	/// through LevelHandler.Tiler reaches the same object. With no tagged object, m_Tiler stays
	/// null.
	/// </summary>
	void GetRefferences(){
		if (m_Tiler == null) {
			GameObject tilerObj = GameObject.FindGameObjectWithTag ("LevelTiler");
			if (tilerObj) {
				m_Tiler = tilerObj.GetComponent <LevelTiler>();

				GameManager.I.LevelHandler.Tiler = m_Tiler;
			}

 		}
	}

    /// <summary>
    /// The local racer's object from slot 0, which StartRace and OnRaceFinished read; it is cleared
    /// when the room is torn down.
    /// </summary>
    private GameObject myPlayerObj;

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// GameManager raises the start event with a value, and only value 1 starts the race;
		// unsubscribing in OnDisable stops a disabled instance from reacting.
		GameManager.OnStartGameEvent += OnGameStartEvent;
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		GameManager.OnStartGameEvent -= OnGameStartEvent;

	}

	/// <summary>
	/// Returns the live list rather than a copy, so SendLevelData reads exactly what
	/// GenerateLevelInfo or the 'A' packet wrote.
	/// </summary>
	public List<int> GetLevelToGenerateInfo{
		get{
			return levelToGenerate;
		}
	}

	void OnLevelWasLoaded(int level)
	 {
		// The race is only built in multiplayer mode on a scene whose name contains "level_";
		// loading MainMenu resets the mode to knockout for the next session.
		if (GameManager.I && GameManager.I.IsMultiplayerMode () && Application.loadedLevelName.Contains("level_")) {
			StartCoroutine (CreateMultiplayerlevel ());
		}
		 if (Application.loadedLevelName == ("MainMenu")) {
			CurrentGameMode = EMultiplayerGameMode.Mode_Knockout;
		}
	}
	/// <summary>
	/// Waits one fixed update before building, then keeps this order: the mode component first so
	/// StartRace can find the knockout reference, then the tiles, the end point (level-end mode
	/// only), and finally the player objects.
	/// </summary>
	IEnumerator CreateMultiplayerlevel(){
		yield return new WaitForFixedUpdate ();
		CreateGameModeData ();
		CreateLevel (0);

		if (CurrentGameMode == EMultiplayerGameMode.Mode_1V1_LevelEnd) {
			GameManager.I.SetUpEndPoint ();
		}
		CreateNeworkPlayers ();
		// Cleared so OnRoomClosedEvent treats this race as unfinished until a result exists.
		gameWonLostMessage = string.Empty;
	}

	/// <summary>
	/// Writes a_LevelNo into GameVars.LevelNo, clears old tiles, rebuilds the pool and spawns
	/// levelToGenerate starting from the origin.
	/// </summary>
	public void CreateLevel(int a_LevelNo)
	{
		GetRefferences ();
		SetLevelNo (a_LevelNo);

		m_Tiler.ClearAll(true);

		GameManager.I.LevelHandler.Tiler.CreatePool();

		m_Tiler.Spawnpos = Vector3.zero;

		Debug.Log (" => FlyingJattMultiplayer.cs :: Spawning level based on data : " + string.Join (",", Array.ConvertAll (levelToGenerate.ToArray(), element => element.ToString ())));
		m_Tiler.Spawn(levelToGenerate.ToArray());

	}
	/// <summary>
	/// The number of indices depends on the mode. Level-end uses a fixed count, while time and
	/// knockout scale with the player count; for example, 3 players and a knockout count of 5 give
	/// 15 indices. Any other mode leaves levelToGenerate unchanged.
	/// </summary>
	void GenerateLevelInfo(int count,int timeBasedLevelCount,int KnowckoutBasedLevelCount, int LevelEndBasedLevelCount){

		switch (m_GameMode) {
		case EMultiplayerGameMode.Mode_1V1_LevelEnd:
			levelToGenerate = SetUpLevel (LevelEndBasedLevelCount);
			break;
		case EMultiplayerGameMode.Mode_1V1_Time:
			levelToGenerate = SetUpLevel (count * timeBasedLevelCount);
			break;
		case EMultiplayerGameMode.Mode_Knockout:
			levelToGenerate = SetUpLevel (count * KnowckoutBasedLevelCount);
			break;
		default:
			break;
		}


	}

    public Dictionary<string,NetworkPlayerData> networkPlayerData = new Dictionary<string, NetworkPlayerData>();

	void Update(){
		// Standings are refreshed only in level-end and knockout modes; time mode keeps none.
		switch (m_GameMode) {
		case EMultiplayerGameMode.Mode_1V1_LevelEnd:
			UpdatePlayerStandings ();
			break;
		case EMultiplayerGameMode.Mode_1V1_Time:
			break;
		case EMultiplayerGameMode.Mode_Knockout:
			UpdatePlayerStandings ();
			break;
		default:
			break;
		}
		// Pressing O skips the room: it sets multiplayer mode and level 1, builds a four-player
		// knockout index list and loads the Multiplayer scene.
		if (Input.GetKeyDown (KeyCode.O)) {
			GameManager.I.GameMode = EGameModes.MULTIPLAYER;

			int count = 4;

			SetLevelNo (1);

			GenerateLevelInfo (count, GameConst.Settings.TimeBasedLevelCount, GameConst.Settings.KnowckoutBasedLevelCount,
				GameConst.Settings.LevelEndBasedLevelCount);
			
			CurrentGameMode = EMultiplayerGameMode.Mode_Knockout;
			
			Application.LoadLevel ("Multiplayer");
		}
	}

	public EMultiplayerGameMode CurrentGameMode{
		get{ return m_GameMode; }
		set{ m_GameMode=value; }
	}

    /// <summary>
    /// Every entry sorted by x from highest to lowest, rebuilt on each refresh; KnockLastPlayer
    /// takes the leader's object from it.
    /// </summary>
    List<NetworkPlayerData> playerStandings = new List<NetworkPlayerData>();
    List<NetworkPlayerData> lstPlayersInRace = new List<NetworkPlayerData>();

    string strPlayerStandings = string.Empty;


    /// <summary>
    /// Seconds between standings refreshes. OnRaceFinished sets currentTimer to this value to force
    /// an immediate refresh.
    /// </summary>
    float updatePositionTimer = 1.0f;

    /// <summary>
    /// Adds a fresh component for the current mode each time it is called; RemoveGameModeReferences
    /// destroys it after the race.
    /// </summary>
    public void CreateGameModeData(){
		Debug.Log (":::::: FlyingJatt Multiplayer.cs :: CreateGameModeData  ::  CurrentGame mode : "  + CurrentGameMode );
        switch (CurrentGameMode)
        {
            case EMultiplayerGameMode.Mode_1V1_Time:
                multiplayer1v1_TimeRef= this.gameObject.AddComponent <Multiplayer1v1_Time> ();
                break;
            case EMultiplayerGameMode.Mode_1V1_LevelEnd:
				multiplayer1v1Ref= this.gameObject.AddComponent <Multiplayer1V1> ();
                break;
            case EMultiplayerGameMode.Mode_Knockout:
				multiplayerKnockoutRef = this.gameObject.AddComponent<MultiplayerKnockout>();
                break;
            default:
                break;
        }
	}

	/// <summary>
	/// Each entry is a uniform random index in [0, prefabCount), because the int overload of
	/// Random.Range excludes its maximum; prefabCount 4 gives values 0 to 3. A length of 0 returns
	/// an empty list. The prefab count depends on GameVars.LevelNo, so SetLevelNo must run first.
	/// </summary>
	List<int>  SetUpLevel(int length){
		
		List<int> levels = new List<int> ();
		int prefabCount = 1;
		prefabCount = GameManager.I.LevelHandler.GetPrefabCount (GameVars.LevelNo);

		for (int i = 0; i < length; i++) {
			levels.Add(UnityEngine.Random.Range (0, prefabCount));
		}
		return levels;
	}

	void SetLevelNo(int a_LevelNo){
		GameVars.LevelNo = a_LevelNo; 
	}
    
    
    public override void OnLoggedInEvent(string userDisplayName)
    {
        base.OnLoggedInEvent(userDisplayName);
        if (OnGoogleLogin != null)
        {
            OnGoogleLogin(true, userDisplayName);
        }
    }

    public override void OnLogginFailedEvent()
    {
        base.OnLogginFailedEvent();
        if (OnGoogleLogin != null)
        {
            OnGoogleLogin(false, "Login Failed");
        }
    }

    public override void OnInvitationRecievedEvent(string inviteeName)
    {
        base.OnInvitationRecievedEvent(inviteeName);
        // The Accept and Decline buttons call the AcceptInvitation and DeclinedInvitation
        // overrides.
        ConfirmationScreen.GetInstance.ShowPage("You recieved game joining invitation from " + inviteeName, AcceptInvitation, DeclinedInvitation, "Accept", "Decline");


    }

    public override void AcceptInvitation()
    {
        base.AcceptInvitation();
		GameManager.I.GameMode = EGameModes.MULTIPLAYER;

        InformationScreen.GetInstance.ShowPage("Waiting for players to connect...", AbortGame, "Abort");

    }

    public override void AbortGame()
    {
        base.AbortGame();
        // A count above 1 means the room table was built, so the local ID is expected as a key.
        if (networkPlayerData.Count > 1)
        {
            networkPlayerData[MyNetworkID].playerState = EPlayerGameState.DROPPED;
        }
    }

    public override void OnInvitationRejectedEvent(string participant)
    {
        base.OnInvitationRejectedEvent(participant);
 
        InformationScreen.GetInstance.ShowPage("You invitation of game joining got rejected by " + participant);
    }

    /// <summary>
    /// Rebuilds the table from the room participants and marks the local entry with isMe.
    /// SendCharacterID then needs that local entry, so it must run after the loop.
    /// </summary>
    public override void OnConnectedToRoomEvent()
    {
        base.OnConnectedToRoomEvent();
        Dictionary<string,string> participants = GetAllParticipants(false);

        networkPlayerData.Clear();

        foreach (KeyValuePair<string, string> p in participants)
        {
            NetworkPlayerData playerData = new NetworkPlayerData();
            playerData.isMe = p.Key == MyNetworkID;
            playerData.playerName = p.Value;
            networkPlayerData.Add(p.Key, playerData);
            Debug.Log("Player added in the Game with Name : " + playerData.playerName + " :: with id : " + p.Key);
        }

        SendCharacterID();

	}
   
    public override void OnPlayerSetupEvent()
	{
		base.OnPlayerSetupEvent();

		// Both coroutines poll once per frame: one waits for every character, the other waits for
		// every racer to be ready.
		StartCoroutine(CheckPlayerCharacterPacket());
		StartCoroutine(CheckForRaceStart());

	}


    /// <summary>
    /// Each frame, checks whether any character is still -1, meaning not yet received. When none
    /// is, it generates the indices for the room size and calls SendLevelData. It stops without
    /// sending if fewer than two players are known.
    /// </summary>
    IEnumerator CheckPlayerCharacterPacket(){
        while(true)
        {
            if(networkPlayerData.Count > 1)
            {
                bool allPlayerIDRecieved = true;
                foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
                {
                    if (networkPlayerData[player.Key].selectedCharacter == -1)
                    {
                        allPlayerIDRecieved = false;
                        break;
                    }
                }  

                if (allPlayerIDRecieved)
                {
                    int count = GetAllParticipants (false).Count;

					SetLevelNo (1);
					GenerateLevelInfo (count, GameConst.Settings.TimeBasedLevelCount, GameConst.Settings.KnowckoutBasedLevelCount,
						GameConst.Settings.LevelEndBasedLevelCount);

					SendLevelData();
                    yield break;
                }
			}else{
				yield break;
			}
            yield return null;
        }
    }
    
    public override void OnRoomConnectionFailedEvent()
    {
        base.OnRoomConnectionFailedEvent();
        InformationScreen.GetInstance.ShowPage("Error connecting game. Try again..");

    }

    public override void OnUserConnectedEvent(string user, string playerId)
    {
        base.OnUserConnectedEvent(user, playerId);
    }

    /// <summary>
    /// When a remote racer with a spawned object leaves, the object is moved behind the start, set
    /// idle and hidden, and the racer is marked DROPPED. A remote racer without an object is only
    /// marked DROPPED, and the local entry is never changed. playerId must be a key in the table.
    /// </summary>
    public override void OnUserDisconnectedEvent(string user, string playerId)
    {
        base.OnUserDisconnectedEvent(user, playerId);
		GameObject participantObject = null;

		if (!networkPlayerData [playerId].isMe && networkPlayerData [playerId].participantsObject != null) {
			participantObject = networkPlayerData [playerId].participantsObject;
			// The chained assignment sets both the stored position and the transform to x equal to
			// minus the racers still in the race; with 2 left, x is -2, so the sort ranks this
			// racer behind the others.
			networkPlayerData [playerId].participantsObject.transform.position = networkPlayerData [playerId].playerPosition = new Vector3 (-GetPlayersCountInRace (), 0, 0);

			PlayIdleAnimation (participantObject);

			participantObject.SetActive (false);

			networkPlayerData [playerId].playerState = EPlayerGameState.DROPPED;
			Debug.Log ("User " + user + " left the room.");
	
		} else if (!networkPlayerData [playerId].isMe) {
			networkPlayerData [playerId].playerState = EPlayerGameState.DROPPED;
		}
    }

	public override void OnRoomClosedEvent()
	{
		base.OnRoomClosedEvent();

		// Inside a race level, a racer who has not finished, been knocked out or had a result yet
		// still gets a result screen. Outside a level, the room is simply torn down.
		if (GameManager.I.IsMultiplayerMode () && networkPlayerData!= null && networkPlayerData.Count> 1) {

			if (Application.loadedLevelName.Contains ("level_")) {

				if(networkPlayerData [MyNetworkID].playerState != EPlayerGameState.FINISHED &&
					networkPlayerData [MyNetworkID].playerState != EPlayerGameState.KNOCKOUT && gameWonLostMessage == string.Empty){
					OnRaceFinished ();
				}
			} else {
				if(networkPlayerData [MyNetworkID].playerState != EPlayerGameState.DROPPED){
					InformationScreen.GetInstance.ShowPage("Game Aborted by the other player.");
				}
				RemoveNetworkPlayers();
				OnRoomCleanUp ();
			}
		}
	}

    #region Message sending recieving code
    /// <summary>
    /// Sends multiple info about level number & level data & selected characters 
    /// </summary>
	void SendLevelData()
	{
		// Packet layout: the byte 'A', an Int32 level number, an Int32 mode, one Int32 character
		// per player in dictionary enumeration order, then one Int32 per prefab index. Receivers
		// map characters by enumerating their own table in the same order.
		byte[] data = null;
		
		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('A');
	
		writer.Write(GameVars.LevelNo);
		writer.Write ((int)CurrentGameMode);

		foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
		{
            writer.Write(networkPlayerData[player.Key].selectedCharacter);

		}
        for (int i = 0; i < GetLevelToGenerateInfo.Count; i++)
        {
            writer.Write(GetLevelToGenerateInfo[i]);
        }
		
		writer.Flush();
		data = mem.ToArray();
		
		OnSendReliableRealtimeMessageToAll(data);
		// The sender loads the scene right after sending, while receivers load it when they parse
		// the packet.
		Application.LoadLevel ("Multiplayer");
	}

    
    /// <summary>
    /// Sends the character ID.
    /// </summary>
	public void SendCharacterID()
	{
        // The local entry is updated first so that the local player counts as received in
        // CheckPlayerCharacterPacket.
        networkPlayerData[MyNetworkID].selectedCharacter = GameVars.SelectedCharacter;

        
        byte[] data = null;

		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('B');
		writer.Write(networkPlayerData[MyNetworkID].selectedCharacter);
		
		writer.Flush();
		data = mem.ToArray();
		
		// Sent only to the server participant, not to every player.
		OnSendReliableRealtimeMessage(ServerID, data);
	}

	/// <summary>
	/// Marks the local player READY and broadcasts the single byte 'C' so peers mark this sender
	/// READY too.
	/// </summary>
	public void SendPlayerReady()
	{
		networkPlayerData[MyNetworkID].playerState = EPlayerGameState.READY;

		byte[] data = null;

		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('C');
		writer.Flush();
		data = mem.ToArray();
		
		OnSendReliableRealtimeMessageToAll(data);
	}

	/// <summary>
	/// A 17-byte packet: 'D', three floats for the position, then an Int32 animation ID. It is sent
	/// unreliably, so a lost update is simply replaced by the next one.
	/// </summary>
	public void SendPlayerOnScreenInfo(Vector3 position,int animationId)
	{
		networkPlayerData[MyNetworkID].playerPosition = position;
		networkPlayerData[MyNetworkID].animationId = animationId;


		byte[] data = null;
		
		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('D');
		writer.Write(position.x);
		writer.Write(position.y);
		writer.Write(position.z);
		writer.Write(animationId);
		writer.Flush();
		data = mem.ToArray();
		
		OnSendUnreliableRealtimeMessageToAll(data);
	}
	
	/// <summary>
	/// Marks the local player FINISHED, idles its object and reliably broadcasts 'E' with the rank
	/// from the latest standings refresh.
	/// </summary>
	public void SendUserFinishedRace()
	{
		networkPlayerData [MyNetworkID].playerState = EPlayerGameState.FINISHED;
		PlayIdleAnimation (networkPlayerData[MyNetworkID].participantsObject);
		byte[] data = null;
		
		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('E');
		writer.Write((int)networkPlayerData[MyNetworkID].playerWinningPosition);
		
		writer.Flush();
		data = mem.ToArray();

		OnSendReliableRealtimeMessageToAll(data);
	}
	/// <summary>
	/// Marks the local player READY and broadcasts 'F'; each receiver starts its intro when the
	/// packet arrives.
	/// </summary>
	void SendGameStartMessage()
	{
		networkPlayerData[MyNetworkID].playerState = EPlayerGameState.READY;
		
		byte[] data = null;
		
		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem);
		
		writer.Write('F');
		
		writer.Flush();
		data = mem.ToArray();
		
		OnSendReliableRealtimeMessageToAll(data);
	}
	

	/// <summary>
	/// Dispatches on the first byte; offset 1 skips that tag. Each case checks the length, sender
	/// and values before it writes any state, and a bad packet is logged and dropped.
	/// </summary>
	public override void OnRealTimeMessageRecievedEvent(string senderId, string senderName, byte[] data)
	{
		base.OnRealTimeMessageRecievedEvent(senderId, senderName, data);

		if (data == null || data.Length == 0) {
			Debug.Log("Unknown Packet");
			return;
		}

		int offset = 1;
		switch(data[0])
		{
		case (byte)'A':
			// Tag plus level plus mode plus one Int32 per player: with 2 players that is 1 + 8 + 8
			// = 17 bytes, and any remainder must hold whole Int32 indices, so 29 bytes carry 3
			// indices.
			int headerLength = offset + 8 + 4 * networkPlayerData.Count;
			if (data.Length < headerLength || (data.Length - headerLength) % 4 != 0) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Level data packet has an unexpected length.");
				break;
			}
			// An undefined mode rejects the whole packet before any field is applied.
			if (!Enum.IsDefined(typeof(EMultiplayerGameMode), BitConverter.ToInt32(data, offset + 4))) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Level data packet has an unknown game mode.");
				break;
			}
			bool validIndices = true;
			// Starting at byte 9 covers every character ID and every prefab index, and all of them
			// must be non-negative.
			for (int i = offset + 8; i < data.Length; i += 4) {
				if (BitConverter.ToInt32(data, i) < 0) {
					validIndices = false;
					break;
				}
			}
			if (!validIndices) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Level data packet has a negative index.");
				break;
			}
			GameVars.LevelNo = BitConverter.ToInt32(data, offset);
			offset += 4;
			CurrentGameMode = (EMultiplayerGameMode)BitConverter.ToInt32(data, offset);


			foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
			{
				// Advances before each read, so the first character comes from byte 9, just after
				// the mode at byte 5.
				offset += 4;
				networkPlayerData[player.Key].selectedCharacter = BitConverter.ToInt32(data, offset);
			}
			//Level info 
			offset += 4;
            // Replaces the list entirely; a packet with no index bytes leaves it empty.
            levelToGenerate.Clear();
            for (; offset < data.Length; offset += 4) {
                levelToGenerate.Add(BitConverter.ToInt32(data, offset));
            }

			Application.LoadLevel ("Multiplayer");
			break;
        case (byte)'B':
			//characater id is used here after both ids are recieved give go for the start 
			if (!networkPlayerData.ContainsKey(senderId) || data.Length < offset + 4) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Invalid character packet.");
				break;
			}
			int characterId = BitConverter.ToInt32(data, offset);
			// A negative ID is refused, since -1 marks a character as not yet received.
			if (characterId < 0) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Invalid character packet.");
				break;
			}
			networkPlayerData[senderId].selectedCharacter = characterId;
			break;
		case (byte)'C':
			//player status is update to play 
			if (!networkPlayerData.ContainsKey(senderId)) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Ready packet from unknown player.");
				break;
			}
			networkPlayerData[senderId].playerState = EPlayerGameState.READY;
			break;
		case (byte)'D':
			//used when player position is updated
			if (!networkPlayerData.ContainsKey(senderId) || data.Length < offset + 16) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Invalid position packet.");
				break;
			}
			// The guard ensures all 17 bytes are present before the three floats and the animation
			// ID are read.
			Vector3 remotePosition = Vector3.zero;
			remotePosition.x = BitConverter.ToSingle(data, offset);
			offset += 4;
			remotePosition.y = BitConverter.ToSingle(data, offset);
			offset += 4;
			remotePosition.z = BitConverter.ToSingle(data, offset);
            
			networkPlayerData[senderId].playerPosition = remotePosition;
			offset+=4;
			networkPlayerData[senderId].animationId = BitConverter.ToInt32(data, offset);

			break;
		case (byte)'E':
			//whenever any player finished , then make him stop
			if (!networkPlayerData.ContainsKey(senderId) || data.Length < offset + 4) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Invalid finish packet.");
				break;
			}
			// A rank must lie in 0 to player count minus 1 before it is cast to EPlayerStandings.
			int winningPosition = BitConverter.ToInt32 (data, offset);
			if (winningPosition < 0 || winningPosition >= networkPlayerData.Count) {
				Debug.LogWarning("=> FlyingJattMultiplayer.cs :: Invalid finish packet.");
				break;
			}
			networkPlayerData[senderId].playerState = EPlayerGameState.FINISHED;
			networkPlayerData [senderId].playerWinningPosition = (EPlayerStandings)winningPosition;

			// Counted after the sender is marked FINISHED. With 2 players, one finishing leaves 1,
			// so the race ends here.
			int currentPlayerCount = GetPlayersCountInRace ();

			if (currentPlayerCount < 2) {
				OnRaceFinished ();
			}

			break;
		case (byte)'F':
			// The start packet needs no payload and no known sender.
			GameManager.I.StartGameIntro ();
			break;
		default:
			Debug.Log("Unknown Packet");
			break;

		}
	}

	/// <summary>
	/// Copies the stored position to the matching NetworkPlayer, but only while that racer is
	/// PLAYING.
	/// </summary>
	void UpdateNetworkPlayerPosition(string playerId){
		if (lstNetworkPlayers.Count == 0) {
			Debug.LogWarning ("=> FlyjattMultiplayer :: UpdateNetworkPlayerPosition :: Network players list is empty.");
			return;
		}
		for (int i = 0; i < lstNetworkPlayers.Count; i++) {

			if (lstNetworkPlayers [i].NetworkID == playerId && networkPlayerData[playerId].playerState == EPlayerGameState.PLAYING ) {

				lstNetworkPlayers [i].NewPosition = networkPlayerData [playerId].playerPosition;
			}
		}
	}

	/// <summary>
	/// Remote racers take slots 1, 2 and so on in dictionary order, and the local racer takes slot
	/// 0. Each object is activated, linked in the table, labelled with the player's name and given
	/// the chosen character.
	/// </summary>
	void CreateNeworkPlayers(){
		PlayerSpawnList playerList = GameObject.Find(networPlayersParentObject).GetComponent <PlayerSpawnList>();

		int index = 1;
		if (playerList) {
			
			foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
			{
                GameObject go = null;
				if (!networkPlayerData [player.Key].isMe) {
                    go = playerList.lstPlayerObjects [index];
					NetworkPlayer networkPlayer = go.GetComponent <NetworkPlayer>();
					if(networkPlayer){
						networkPlayer.NetworkID = player.Key;
					}
					lstNetworkPlayers.Add(networkPlayer);
					index++;
				} else {
                    go = myPlayerObj = playerList.lstPlayerObjects [0];
				}
                go.SetActive(true);
                networkPlayerData[player.Key].participantsObject = go;
                Text gameLable = go.transform.GetComponentInChildren<Text>();

                if (gameLable) {
                    gameLable.text = networkPlayerData[player.Key].playerName;
                }


                CharacterSpawner characterSpawnerRef = go.transform.GetComponent <CharacterSpawner>();


                if (characterSpawnerRef) {
                    characterSpawnerRef.SpawnCharacter(networkPlayerData[player.Key].selectedCharacter);
                }
                else
                {
                    Debug.LogWarning("=> FlyingJattMultiplayer.cs :: StartRace :: CharacterSpawner not found.");
                }
            }

		}
	}
	#endregion
	#region Race code

	/// <summary>
	/// Loops until every player still in the room is READY, then broadcasts the start, waits
	/// briefly so the packet can arrive, and starts its own intro.
	/// </summary>
	IEnumerator CheckForRaceStart(){

		// Ends once IsRaceStarted is set or fewer than two players are known.
		while(!IsRaceStarted)
		{
			if(networkPlayerData.Count > 1 )
			{


				bool startRace = true;
				
				foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
				{
					// A DROPPED racer counts as ready, so a disconnect cannot block the start.
					if (networkPlayerData [player.Key].playerState != EPlayerGameState.READY && networkPlayerData [player.Key].playerState != EPlayerGameState.DROPPED) {
						startRace = false;
						break;
					}
				}
			
				if(startRace)
				{
					SendGameStartMessage();

					yield return new WaitForSeconds (startRaceWaitTime);
					
					GameManager.I.StartGameIntro();
					yield break;
				}
			}else{
				yield break;
			}

			yield return null;
		}
	}

	void OnGameStartEvent(int value){
		if (value == 1) {
			StartRace ();
		}
	}

	/// <summary>
	/// Every racer still in the room, including ones that have not finished loading, is set to
	/// PLAYING at the same moment.
	/// </summary>
	void StartRace(){
		// Set first so the CheckForRaceStart loop exits on its next check.
		IsRaceStarted = true;

		foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
		{
			if (networkPlayerData [player.Key].playerState != EPlayerGameState.DROPPED)
				networkPlayerData [player.Key].playerState = EPlayerGameState.PLAYING;
		}
		Debug.Log ("=> FlyingJattMultiplayer.cs :: StartRace :: All Player state Is Playing.");
		if (myPlayerObj) {
			AnimationController ctrlr = myPlayerObj.GetComponentInChildren <AnimationController> ();
			if (ctrlr) {
				ctrlr.CurrentAnimation = AnimationController.E_ANIMATIONS.RUN;
			} else {
				Debug.LogWarning ("=> FlyingJattMultiplayer.cs :: StartRace :: AnimationController not found."); 
			}
		} else {
			Debug.LogWarning ("=> FlyingJattMultiplayer.cs :: StartRace :: Player Object not found"); 
		}
        //Setup data for the particular game type
        switch (CurrentGameMode)
        {
            case EMultiplayerGameMode.Mode_1V1_Time:
				break;
            case EMultiplayerGameMode.Mode_1V1_LevelEnd:
                break;
            case EMultiplayerGameMode.Mode_Knockout:
                
				// Only knockout mode needs setup here: its component runs the timer.
				if (multiplayerKnockoutRef) {
					multiplayerKnockoutRef.StartTimer ();
				} else {
					Debug.LogWarning ("=> MultiplayerKnockout.cs reference not found in the scene");
				}
                break;
            default:
                break;
        }
		// Reset so the first standings refresh comes one full interval after the start.
		currentTimer = 0.0f;
		Debug.Log ("==> Race started ");

		GameManager.I.LogStartMultiPlayerLevelTime((int)CurrentGameMode,networkPlayerData.Count);
	}

	void StopRace(){
		IsRaceStarted = false;
	}

	/// <summary>
	/// Stops the race, clears the tables, lets the base class clean up the room, then loads
	/// MainMenu.
	/// </summary>
	public void OnMainMenuButtonClicked(){
		StopRace ();
		RemoveNetworkPlayers ();
		OnRoomCleanUp ();

		Application.LoadLevel ("MainMenu");

	}
	void RemoveNetworkPlayers(){
		networkPlayerData.Clear ();
		lstNetworkPlayers.Clear ();
		myPlayerObj = null;
	}

	public void OnGamePause(){
	}

	public void OnGameResume(){
	}	

	
	public string PlayerStandings{
		get{return strPlayerStandings;}
	}

	float currentTimer = 0;

	string DisconnectedFromGame = "Disconnected";
	string KnockedFromGame = "KnockedOut";

	/// <summary>
	/// Adds frame time and, every updatePositionTimer seconds, ranks every entry, including dropped
	/// and knocked-out ones, by x. With x values 10, 25 and -1, ranks are 0 for 25, 1 for 10 and 2
	/// for -1, and the text numbers them 1 to 3 with a status suffix.
	/// </summary>
	public void UpdatePlayerStandings(){
		if (!IsRaceStarted) {
			return;
		}
		currentTimer += Time.deltaTime;
		if (currentTimer >= updatePositionTimer) {

			lstPlayersInRace = networkPlayerData.Values.ToList ();

			playerStandings = lstPlayersInRace.OrderByDescending (p => p.playerPosition.x).ToList ();

			string strStandings = "Players Rank\n";
			for (int i = 0; i < playerStandings.Count; i++) {
					// The rank is written onto the shared entry object, which KnockLastPlayer,
					// RewardWinningPlayers and the 'E' packet all read.
					playerStandings [i].playerWinningPosition = (EPlayerStandings)i;
				
				if (playerStandings [i].playerState != EPlayerGameState.DROPPED && playerStandings [i].playerState != EPlayerGameState.KNOCKOUT) {
					strStandings += (i + 1) + ". " + playerStandings [i].playerName + "\n";
				} else if (playerStandings [i].playerState == EPlayerGameState.KNOCKOUT) {
					strStandings += (i + 1) + ". " + playerStandings [i].playerName + " " + KnockedFromGame + "\n";
				} else if (playerStandings [i].playerState == EPlayerGameState.DROPPED) {
					strStandings += (i + 1) + ". " + playerStandings [i].playerName + " "+ DisconnectedFromGame + "\n";
				}
			}
			strPlayerStandings = strStandings;
			foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
			{
				// Looks each player's own entry up, so two players may share a display name.
				networkPlayerData[player.Key].playerWinningPosition = playerStandings.SingleOrDefault(s=>s == networkPlayerData[player.Key]).playerWinningPosition;
			} 

			currentTimer = 0.0f;

		}
	}
    /// <summary>
    /// Knocks out the first entry whose rank equals the racers in the race minus one: with 4
    /// racers, rank 3 goes. Only one player is knocked per call. If it is the local player, the
    /// event fires when at least two remain; otherwise the race ends.
    /// </summary>
    public void KnockLastPlayer()
    {
        foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData)
        {
			if ((int)networkPlayerData [player.Key].playerWinningPosition == GetPlayersCountInRace () - 1) {

                networkPlayerData[player.Key].playerState = EPlayerGameState.KNOCKOUT;
				PlayIdleAnimation (networkPlayerData [player.Key].participantsObject);

				if (networkPlayerData [player.Key].participantsObject != null) {
					// The count already excludes this player, so going from 4 racers to 3 puts the
					// object at x = -3.
					networkPlayerData [player.Key].participantsObject.transform.position = networkPlayerData [player.Key].playerPosition = new Vector3 (-GetPlayersCountInRace (), 0, 0);
					networkPlayerData [player.Key].participantsObject.SetActive (false);

				}
				string message = "Player : " + networkPlayerData [player.Key].playerName + " knocked out from the race .";
				Debug.Log (message);

				int currentPlayerCount = GetPlayersCountInRace ();
				if (player.Key == MyNetworkID) {
				
					if (currentPlayerCount >= 2) {
						if (OnMyPlayerKnockedOut != null) {
							GameObject go = playerStandings.First (np => np.playerWinningPosition == EPlayerStandings.FIRST).participantsObject;

							OnMyPlayerKnockedOut(GetPlayersCountInRace (), go);
						}
					} else {
						OnRaceFinished ();
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// go must not be null; callers that might pass a missing object check it first.
	/// </summary>
	void PlayIdleAnimation(GameObject go){
		AnimationController ctrlr = go.GetComponentInChildren <AnimationController> ();
		if (ctrlr) {
			ctrlr.CurrentAnimation = AnimationController.E_ANIMATIONS.IDLE;
		} else {
			Debug.LogWarning ("=> FlyingJattMultiplayer.cs :: StartRace :: AnimationController not found."); 
		}
	}
	/// <summary>
	/// Counts entries that are not KNOCKOUT, DROPPED or FINISHED: 4 entries with one finished and
	/// one dropped give 2.
	/// </summary>
	public int GetPlayersCountInRace(){
		int count = networkPlayerData.Count;
		foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData) {
			if (networkPlayerData [player.Key].playerState == EPlayerGameState.KNOCKOUT ||
				networkPlayerData [player.Key].playerState == EPlayerGameState.DROPPED ||
				networkPlayerData [player.Key].playerState == EPlayerGameState.FINISHED) {
				count--;
			}
		}
		return count;
	}

	public void OnMyPlayerFinishedRace(){
		SendUserFinishedRace ();
	}
	/// <summary>
	/// Idles every object, re-ranks, stops the race, settles results and stats, removes the mode
	/// components, logs the result and opens the score screen.
	/// </summary>
	public void OnRaceFinished(){
		Debug.Log ("OnRaceFinished called");
		foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData) {
			if (networkPlayerData [player.Key].participantsObject != null) {
				PlayIdleAnimation (networkPlayerData [player.Key].participantsObject);
			}
		}
		// Re-ranked from the latest positions before the race stops, so the result never rests on
		// standings up to a second old (both racers were ranked first after a close finish).
		currentTimer = updatePositionTimer;
		UpdatePlayerStandings ();
		StopRace ();
		
		// Runs after StopRace; it reads the ranks just computed and does not depend on
		// IsRaceStarted.
		UpdateFinalStandings ();

		if (myPlayerObj) {
			PlayerMovement playerMvmntRef = myPlayerObj.GetComponent <PlayerMovement> ();
			if (playerMvmntRef) {
				playerMvmntRef.UpdatePlayerStats ();
			}else{
				Debug.LogWarning ("=> FlyingJattMultiplayer.cs :: OnRaceFinished :: PlayerMovement reference not found.");
			}
		} else {
			Debug.LogWarning ("=> FlyingJattMultiplayer.cs :: OnRaceFinished :: Player Object not found"); 
		}

		RemoveGameModeReferences ();

		GameManager.I.LogEndMultiPlayerLevelTime((int)CurrentGameMode,networkPlayerData.Count);
		UIScreenManager.Instance.GoToScreen (UIEnums.UIScreenID.MultiplayerScore, true);
	}

	/// <summary>
	/// Time mode sets no reward and no result text. The other two modes reward by rank and compare
	/// the local rank with FIRST.
	/// </summary>
	void UpdateFinalStandings(){
		switch (CurrentGameMode) {
		case EMultiplayerGameMode.Mode_1V1_Time:
			break;
		case EMultiplayerGameMode.Mode_1V1_LevelEnd:
		case EMultiplayerGameMode.Mode_Knockout:
			RewardWinningPlayers ();
			if (networkPlayerData[MyNetworkID].isMe) {

				if (networkPlayerData[MyNetworkID].playerWinningPosition == EPlayerStandings.FIRST) {
					
					gameWonLostMessage = "You Won !";
				} else {
					
					gameWonLostMessage = "You Lost !";
				}
				Debug.Log ("My network id : " + MyNetworkID + " :: Staus on game finish : " + gameWonLostMessage);
				MultiplayerGameFinishedStatus(networkPlayerData[MyNetworkID].playerWinningPosition == EPlayerStandings.FIRST ?true :false);
			}


			break;
		default:
			break;
		}
	}
	int myReward = 0;
	public int MyReward {
		get { return myReward; }
	}

	/// <summary>
	/// Ranks below the last place earn a share of the win reward by integer division: with 100,
	/// rank 0 gets 100, rank 1 gets 50 and rank 2 gets 25. The last place gets 0, so with 2 players
	/// only the winner is paid.
	/// </summary>
	void RewardWinningPlayers(){
		int position = 0;
		foreach (KeyValuePair<string, NetworkPlayerData> player in networkPlayerData) {
			position = (int)networkPlayerData[player.Key].playerWinningPosition;

			if (position < networkPlayerData.Count - 1) {
				if (position == 0) {
					networkPlayerData [player.Key].reward = GameConst.Settings.MultiplayerGameWinReward;
				} else if (position == 1) {
					networkPlayerData [player.Key].reward = GameConst.Settings.MultiplayerGameWinReward / 2;
				} else if (position == 2) {
					networkPlayerData [player.Key].reward = GameConst.Settings.MultiplayerGameWinReward / 4;
				}
				
			} else {
				networkPlayerData [player.Key].reward = 0;
			}
		}
		// Copies the local reward for the score screen to read through MyReward.
		myReward = networkPlayerData[MyNetworkID].reward;
	}

	void RemoveGameModeReferences(){
		switch (CurrentGameMode) {
		case EMultiplayerGameMode.Mode_1V1_Time:
			Destroy (multiplayer1v1_TimeRef);
			break;
		case EMultiplayerGameMode.Mode_1V1_LevelEnd:
			Destroy (multiplayer1v1Ref);
			break;
		case EMultiplayerGameMode.Mode_Knockout:
			// Knockout mode also destroys every countdown timer component on this object.
			CCountDownTimer[] timersRef = GetComponents <CCountDownTimer>();
			for (int i = 0; i < timersRef.Length; i++) {
				Destroy(timersRef[i]);
			}
			Destroy (multiplayerKnockoutRef);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Reads the stored win streak, adds one on a win or resets it to 0 on a loss, and reports it
	/// to the achievement tracker. A win also starts a leaderboard update.
	/// </summary>
	void MultiplayerGameFinishedStatus(bool isWon){

		int count = PlayerPrefs.GetInt ("Pref_MultiplayerGameWonCount");

		if (isWon) {
			count = ++count;
		} else {
			count = 0;
		}
		AchievementTracker.GetInstance ().TrackAchievement (AchievementTracker.EAchievementType.WINMULTIPLAYERRACE, count);

		if (isWon) {
			string leaderboardIDString = "YOUR_LEADERBOARD_ID";
			GetPlayerGoogleScore (leaderboardIDString, OnPlayerGoogleRecieved);
		}
	}
	/// <summary>
	/// Adds one to the fetched leaderboard score and posts it, cast to int.
	/// </summary>
	void OnPlayerGoogleRecieved(long playerScore){
		playerScore++;
		string leaderboardIDString = "YOUR_LEADERBOARD_ID";
		PostScore (leaderboardIDString, (int)playerScore);


	}

	/// <summary>
	/// Adds value to every remote racer's speed; a negative value slows them down.
	/// </summary>
	public void UpdateNetworkPlayerSpeed(float value){
		for (int i = 0; i < lstNetworkPlayers.Count; i++) {
			lstNetworkPlayers [i].MoveSpeed += value;
		}
	}

	/// <summary>
	/// Returns the first NetworkPlayer's speed as text, or an empty string when no slot has one.
	/// </summary>
	public string GetNetworkPlayerSpeed(){
		string speed = string.Empty;
		PlayerSpawnList playerList = GameObject.Find(networPlayersParentObject).GetComponent <PlayerSpawnList>();
		for (int i = 0; i < playerList.lstPlayerObjects.Count; i++) {
			if(playerList.lstPlayerObjects[i].GetComponent <NetworkPlayer>()){
				speed = playerList.lstPlayerObjects[i].GetComponent <NetworkPlayer>().MoveSpeed.ToString();
				break;
			}
		}
		return speed;
	}

	#endregion

}
