/*
 * Runs a side-scrolling player. Update applies gravity, attaches to moving platforms, eases the
 * current speed toward m_MoveSpeed, and moves through the CharacterController with z pinned to 1.
 * It also feeds the Animator, fades the blood overlay and grounds the blob shadow. Trigger
 * callbacks track whether an enemy capsule or a "Restrict" object lies ahead, and swap in an X-ray
 * material at the bank gate. Start must run first: it finds or creates the blood screen, caches
 * materials and objects, creates the state machine and loads power-up counts.
 */
using UnityEngine;


/************************** Main Player Class ***************************/
namespace GS {
	public class Player: MonoBehaviour
	{
		/// <summary>
		/// Units per second squared, subtracted from the vertical speed on every airborne frame.
		/// </summary>
		const float Gravity = 40.0f;  //<- Used for player gravity

		public enum PowerUps
		{
			ePU_HEALTHPACK,
			ePU_INVINSIBILITY,
			ePU_MAX
		}
		
		[System.Serializable]
		public class PowerUpStats{
			[HideInInspector]
			public Material m_MatCappedMat;
			[HideInInspector]
			public int m_HealthPackCount;
			[HideInInspector]
			public int m_InvensibilityCount;
			
			public float m_HealthPackValue = 10.0f;
			public float m_InvinsibilityTime = 5.0f;
	
		}
		
		[HideInInspector]
		public PowerUps				m_PowerUpStatus;
		public PowerUpStats         m_PowerUpStats = new PowerUpStats();
		
		CollisionFlags 				_collisionFlags;
		float 						_verticalSpeed;
		Vector3 					_moveDirection = Vector3.zero;
		Quaternion 					_prevRot = Quaternion.identity;
		
		public float        		m_MoveSpeed;
		/// <summary>
		/// Divides the current speed to give the Animator's normalised moveSpeed; SetMaxMoveSpeed
		/// copies it into m_MoveSpeed.
		/// </summary>
		protected float 			_maxMoveSpeed;
		
		float	 					_currMoveSpeed;
		public Transform    		m_Model;

		public AudioClip   			m_IpadHackAudio;

		/// <summary>
		/// Set by OnTriggerStay. AllTimers clears it once the frame counter exceeds 6 without a
		/// refresh.
		/// </summary>
		bool _standingCloseToAI = false;
		int _closeToAICounter = 0;
		
		GameObject                  m_HUD;
		
		GameObject                  m_Players;
		
		GameObject 					_SRK;
		GameObject 					_Boman;
		GameObject 					_Vivan;
		protected float				_currLockPickTime;
		protected float				_currHackTime;
		protected float				_currBombTime;
		
		bool 						_isJumping;
		Transform 					_blobShadow;
		
		protected StateMachine		_playerSM;
		
		/// <summary>
		/// Seconds since SpwanedInNextFloor last reset it; it starts at 10.
		/// </summary>
		protected float 			_tsSpawnedInNextFloor = 10.0f;
		
		GameObject 					m_BloodScreen;
		bool 						_DrawBlood;
		public float 				_health = 100.0f;
		
		Material 					_XRayMat;
		
		protected Material			_NormalMat;
		Material[] 					_DeepikaMats = new Material[2];
		
		protected Material			_DeepikaHairMat;
		GameObject 					_DeepikaGeo;

		public Texture[]			m_PlayerTex ;

		public bool m_PlayerUpgraded;
		
		GameObject 					_PrevModel;
		
		/// <summary>
		/// Static, so all Player instances share one set of six flags.
		/// </summary>
		static bool[] _ActivePlayer = new bool[6]{true, true, true , true, true, true} ;
		
		void OnEnable()
		{
			if( _playerSM != null )
			{
			}
		}
		
		
		protected virtual void Start ()
		{
			m_BloodScreen = GameObject.Find("BloodScreen");
			if(m_BloodScreen == null)
			{
				// Created from Resources when the scene has none. It is named so that later Find
				// calls locate it.
				m_BloodScreen = Instantiate(Resources.Load("BloodScreen"), Vector3.zero, Quaternion.identity) as GameObject;
				m_BloodScreen.name = "BloodScreen";
			}
			
			// Sized to the screen resolution at the moment Start runs.
			m_BloodScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,Screen.width,Screen.height);
			
			_moveDirection	= transform.TransformDirection(Vector3.forward);
			_playerSM 		= new StateMachine();
			_prevRot 		= this.transform.rotation;
			
			// With y forced to 270, the check below always takes the unmirrored branch at start.
			transform.rotation = Quaternion.Euler(0, 270, 0);
			
			if(Mathf.Approximately(transform.rotation.eulerAngles.y , 90f)){
				m_Model.localScale = new Vector3(-1f, 1f , 1f);
			}else{
				m_Model.localScale = new Vector3(1f , 1f , 1f);
			}
			
			m_HUD = GameObject.FindGameObjectWithTag("HUD");
			m_Players = GameObject.Find("Players");
			
			m_BloodScreen.GetComponent<GUITexture>().enabled = false;
			// The first child Renderer's material is kept so leaving the bank gate can restore it.
			_NormalMat = m_Model.GetComponentInChildren<Renderer>().material;
			
			if(gameObject.tag.Contains("Player_Deepika")){
				_DeepikaGeo = GlobalHelper.FindChildGameObject(transform, "Deepika_geo", true); 
				if(_DeepikaGeo)
					_DeepikaHairMat = _DeepikaGeo.GetComponent<Renderer>().materials[1];
			}
			
			_XRayMat = Resources.Load("XRay") as Material;
			// The shadow Update keeps on the ground; nothing else sets this private field.
			_blobShadow = transform.FindChild("BlobShadow");

			InitializePowerUpCounts();
			LoadShieldMaterials();
		}


		void InitializePowerUpCounts()
		{
			// Counts are read under the keys "HealthPack" and "Shield".
			m_PowerUpStats.m_HealthPackCount = SingleTon<SaveManager>.Instance.GetInt("HealthPack");
			m_PowerUpStats.m_InvensibilityCount = SingleTon<SaveManager>.Instance.GetInt("Shield");
		}

		void LoadShieldMaterials()
		{
			if(m_PowerUpStats.m_MatCappedMat != null)
				return;
		}
		
		
		public void ResetPlayers()
		{
			_ActivePlayer[0] = true;
			_ActivePlayer[1] = true;
			_ActivePlayer[2] = true;
			_ActivePlayer[3] = true;
			_ActivePlayer[4] = true;

			_ActivePlayer[5] = true;
		}
		
		void OnDisable() 
		{
			// Unity also sends Reset in the editor when the component is added or reset.
			Reset();
		}
	
		public void RemoveBloodEffect()
		{
			// Only an overlay with alpha above 0.1 is cleared.
			if(m_BloodScreen.GetComponent<GUITexture>().color.a > 0.1f)
			m_BloodScreen.GetComponent<GUITexture>().color = Color.clear;
		}
		
		// Update is called once per frame
		
		protected virtual void Update ()
		{
			// ApplyGravity reads collision flags from the previous frame's Move, so it must run
			// before this frame's Move.
			ApplyGravity();

			CheckForMovingPlatform();
			
			_moveDirection	= transform.forward;
			
			if( _currMoveSpeed != m_MoveSpeed )
			{
				// Slowing uses a factor three times larger than speeding up. At 60 fps,
				// deltaTime*30 is 0.5, so half the gap closes each frame; speeding up closes about
				// a sixth.
				if( m_MoveSpeed < _currMoveSpeed )
					_currMoveSpeed = Mathf.Lerp( _currMoveSpeed, m_MoveSpeed, Time.deltaTime*30f );
				else
					_currMoveSpeed = Mathf.Lerp( _currMoveSpeed, m_MoveSpeed, Time.deltaTime*10f );
			}
			
			
			if( _isJumping )
			{
				// This sets the speed once. On later airborne frames ApplyGravity removes 40 per
				// second, reaching the apex after about 0.225 s.
				_verticalSpeed = 9.0f;
				_isJumping = false;
			}
			
			
			Vector3 movedist = _moveDirection*_currMoveSpeed + new Vector3(0,_verticalSpeed,0);
			movedist *= Time.deltaTime;
			
			
			CharacterController controller = GetComponent< CharacterController >();
			_collisionFlags = controller.Move( movedist );
			// Every move is followed by pinning z to 1, keeping the player on a single depth
			// plane.
			controller.transform.position = new Vector3(controller.transform.position.x, controller.transform.position.y, 1);
			
			float moveSpeed = _currMoveSpeed/_maxMoveSpeed;
			
			m_Model.gameObject.GetComponent<Animator>().SetFloat("moveSpeed", moveSpeed);
			
			

			// _prevRot is updated in AllTimers at the end of each Update, so this detects a
			// rotation change since the last frame. Facing 90 degrees mirrors the model in x.
			if(_prevRot != transform.rotation){

				if(Mathf.Approximately(transform.rotation.eulerAngles.y , 90f)){
					m_Model.localScale = new Vector3(-1f, 1f , 1f);
				}else{
					m_Model.localScale = new Vector3(1f , 1f , 1f);
				}
			}

			if(_DrawBlood)
			{
				// The overlay fades toward clear at a Lerp factor of deltaTime*0.8. It snaps to
				// clear once alpha reaches 0.21 or below, which ends the effect.
				m_BloodScreen.GetComponent<GUITexture>().color = Color.Lerp(m_BloodScreen.GetComponent<GUITexture>().color, Color.clear, Time.deltaTime * 0.8f);
				if(m_BloodScreen.GetComponent<GUITexture>().color.a <= 0.21f)
				{ 
					m_BloodScreen.GetComponent<GUITexture>().color = Color.clear; 
					_DrawBlood = false;
				}
			}	
			
			AllTimers();
			
			Vector3 down 		= transform.TransformDirection(Vector3.down);
			RaycastHit hit; 
			if (Physics.Raycast(transform.position, down, out hit, 10.0f))
			{
				// The shadow sits 0.1 above the ground hit within 10 units; with no hit, it stays
				// where it was.
				_blobShadow.transform.position = new Vector3(hit.point.x, hit.point.y+0.1f, hit.point.z);
			}
			
			
		}

		/// <summary>
		/// Sets the player's parent's parent to the collider below whenever that collider is tagged
		/// MovingPlatform, so the player rides with it. Any other ground, or none, detaches it.
		/// This needs the player to have a parent.
		/// </summary>
		void CheckForMovingPlatform(){
			Vector3 down 		= transform.TransformDirection(Vector3.down);
			RaycastHit hit; 
			if (Physics.Raycast(transform.position, down, out hit))
			{
				if(hit.collider.gameObject.tag == "MovingPlatform"){
					transform.parent.parent = hit.collider.transform;
				}else{
					transform.parent.parent = null;
				}
			}else{
				transform.parent.parent = null;
			}
		}

		void AllTimers()
		{
			if(_standingCloseToAI)
			{
				// The counter counts frames, not seconds, so combat ends about 7 frames after the
				// last refresh.
				_closeToAICounter++;
				if(_closeToAICounter > 6)
				{
					_standingCloseToAI = false;
					m_Model.gameObject.GetComponent<Animator>().SetBool("isInCombat", _standingCloseToAI);
				}
			}
			
			_prevRot = transform.rotation;
			_tsSpawnedInNextFloor += Time.deltaTime;
		}
		
		protected virtual void OnTriggerStay( Collider other )
		{
			// The type-name check limits this to capsule colliders. A positive dot with forward
			// means the enemy is ahead: an enemy 2 units along a +x forward gives 2, so combat is
			// on.
			if(other.tag.ToString().Contains("Enemy") 
   				&& other.GetType().ToString().Contains("CapsuleCollider"))
			{
				Vector3 player2AI = other.transform.position - transform.position;
				float leftOrRight = Vector3.Dot(player2AI, transform.forward);
				if(leftOrRight > 0)
				{
					_standingCloseToAI = true;
					_closeToAICounter = 0;

					m_Model.gameObject.GetComponent<Animator>().SetBool("isInCombat", _standingCloseToAI);
				}
				else
				{
					_standingCloseToAI = false;
					m_Model.gameObject.GetComponent<Animator>().SetBool("isInCombat", _standingCloseToAI);
				}
			}
			
			if(other.name.Contains("Restrict"))
			{
				Vector3 disFromRestric2Player = other.transform.position-transform.position;
				float rightOrLeft = Vector3.Dot(disFromRestric2Player , transform.forward);
				
				if(rightOrLeft > 0)
				{
					// Unlike the enemy branch, a Restrict object ahead sets the flag without
					// updating the Animator.
					_standingCloseToAI = true;
					_closeToAICounter = 0;
				}
				else{
					_standingCloseToAI = false;
				}
			}
		}
		
		protected virtual void OnTriggerEnter( Collider other )
		{
			if(other.name == "MainLevelTrigger"){
			}			
			if(other.name == "Bank gate"){
				if(gameObject.tag.Contains("Player_Deepika")){
					Debug.Log("deepika entered");
					// Both material slots of the Deepika geometry take the X-ray material; other
					// models swap only the first child Renderer's material.
					_DeepikaMats[0] = _XRayMat;
					_DeepikaMats[1] = _XRayMat;
					_DeepikaGeo.GetComponent<Renderer>().materials = _DeepikaMats;
				}else{
					m_Model.GetComponentInChildren<Renderer>().material = _XRayMat;
				}
			}
			
		}
		
		protected virtual void OnTriggerExit( Collider other )
		{
			//ai_player turn prob
			if(other.tag.ToString().Contains("Enemy") && other.GetType().ToString().Contains("CapsuleCollider"))
			{
				_standingCloseToAI = false;
				m_Model.gameObject.GetComponent<Animator>().SetBool("isInCombat", _standingCloseToAI);
			}
			if(other.name.Contains("Restrict"))
			{
				_standingCloseToAI = false;
				m_Model.gameObject.GetComponent<Animator>().SetBool("isInCombat", _standingCloseToAI);
			}
			if(other.name == "Bank gate"){
				
				if(gameObject.tag.Contains("Player_Deepika")){
					// Restores the body and hair materials cached in Start.
					_DeepikaMats[0] = _NormalMat;
					_DeepikaMats[1] = _DeepikaHairMat;
					_DeepikaGeo.GetComponent<Renderer>().materials = _DeepikaMats;
				}else{
					m_Model.GetComponentInChildren<Renderer>().material = _NormalMat;
				}
			}
		}
		
		public void ChangeMaterial(GameObject Character)
		{
			Character.GetComponentInChildren<Renderer>().material = _NormalMat;
		}
		
		public bool GetIsAICloser()
		{
			return _standingCloseToAI;
		}
		void ApplyGravity ()
		{
			if (IsGrounded())
				_verticalSpeed = 0.0f;
			else
				_verticalSpeed -= Gravity * Time.deltaTime;
		}
		
		public bool IsGrounded () {
			// This is false until the first Move reports a collision below.
			return (_collisionFlags & CollisionFlags.CollidedBelow) != 0;
		}
		
		public StateMachine GetPlayerStateMachine()
		{
			return _playerSM;
		}

		public void SetCurrentMoveSpeed (float val)
		{
			_currMoveSpeed = val;
		}

		protected virtual void Reset()
		{
			_standingCloseToAI = false;
			_closeToAICounter = 0;
		}
		
		void SpwanedInNextFloor()
		{
			_tsSpawnedInNextFloor = 0.0f;
		}
		
		/// <summary>
		/// Eases x toward a point distToSnap from obsX on the player's side. With obsX 5, the
		/// player at 8 and distToSnap 1, diff is -3, so the target is 6.
		/// </summary>
		void SnapPlayerToObs(float obsX, float distToSnap)
		{
			float diff = obsX - transform.position.x;
			float newPlayerX = 0.0f;
			if(diff < 0.0f)
			{
				newPlayerX = obsX + distToSnap;
			}
			else
			{
				newPlayerX = obsX - distToSnap;
			}
			Vector3 newPos = new Vector3(newPlayerX, transform.position.y, transform.position.z);
			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10.0f);
			
		}
		
		public float GetHealth()
		{
			return _health;
		}
		
		public void SetMaxMoveSpeed()
		{
			m_MoveSpeed = _maxMoveSpeed;
		}
		
		public void SetJumpTranslation()
		{
			Debug.Log("SetJumpTranslation getting called");
			_isJumping = true;
		}
		
		#region States
		
		public virtual bool GetIsPrison()
		{
			return false;
		}
		
		public void ResetHealth()
		{
			_health = 100.0f;
		}
		
		protected virtual void SetCombatMode(bool flag)
		{
		}
		#endregion states
		
		public int GetCurrentAnimState()
		{
			return GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
		}
		
		public uint GetCurrentState()
		{
			// Before Start creates the state machine, both state getters return 0.
			if(_playerSM == null)
				return 0;
			return _playerSM.StateID;
		}
		public uint GetPreviousState()
		{
			if(_playerSM == null)
				return 0;
			return _playerSM.PreviousState;
		}

		public void AddHealth(float amount){
			// Health is capped at 100, so 95 + 10 gives 100. There is no lower bound, so negative
			// amounts can take it below zero.
			if(_health+amount > 100.0f)
				_health = 100;
			else
				_health = _health+amount;
		}
		
	}
}
