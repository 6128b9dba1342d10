using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace Privador{
	/// <summary>
	/// Loads achievement definitions, restores saved progress per achievement name from PlayerPrefs
	/// and raises OnAchievementUnlockedEvent once every target of an achievement is met.
	/// </summary>
	public class AchievementTracker : MonoBehaviour {

		public enum EAchievementType
		{
			COINS,
			DIE,
			FLY,
			DISTANCE,
			POWERUPMULTIPLIER,
			POWERUPJUMPSTART,
			POWERUPMAGNET,
			POWERUPINVINCIBLE,
			WINMULTIPLAYERRACE
		}

		#region Achievement event
		/// <summary>
		/// Arguments are name, uniqueId, description and reward, in that order.
		/// </summary>
		public static event UnityAction<string,string,string,int> OnAchievementUnlockedEvent;
		#endregion


		#region "Variables and Refferences "
		[SerializeField]
		private List<CAchievement> lstAchievements = new List<CAchievement>();

		[SerializeField]
		private TextAsset achievementXml;
		#endregion Variables and Refferences 
		
		#region Class Achievement
		/*MonoBehavior*/	
		// Instance.
		private static AchievementTracker _instance = null;
		
		public static AchievementTracker GetInstance()
		{
			return _instance;
		}
		
		///<summary>
		///In Awake the instance is initialized and it is set to DontDestroyOnLoad,
		///so this tracker works in all scenes.
		///</summary>
		void Awake ()
		{
			// Each Awake overwrites the instance, so with two trackers the last one awakened wins.
			_instance = this;
			// Applies to the whole GameObject, so the list and progress survive scene loads.
			DontDestroyOnLoad(_instance);
		}
		
		/*PrivateMethods.*/
		
		///<summary>
		///Parses the achievement data from the assigned xml.
		///</summary>
		void Start ()
		{
			ParseAchievementData();
		}
		
		/// <summary>
		/// Null or empty input falls back to the assigned XML asset. Parsed entries replace the
		/// existing list, and ids restart from 0 on each call.
		/// </summary>
		private void ParseAchievementData(string achievementData = "")
		{
			// Assigned data ? 
			if (string.IsNullOrEmpty(achievementData))
			{
				// Assign from xml.
				achievementData = achievementXml.text;
			}
			
			StringReader xmlStringReader = new StringReader(achievementData);
			XmlReader xmlReader = XmlReader.Create(xmlStringReader);
			
			lstAchievements.Clear();
			int m_achievementId = 0;
			while (xmlReader.Read())
			{
				// If we reached an "Achievement" tag ?
				if(xmlReader.IsStartElement("Achievement"))
				{
					// Create the achievement 
					CAchievement newAchievement = new CAchievement();
					// Assign properties.
					newAchievement.AchievementId = m_achievementId++;
					newAchievement.AchievementName = xmlReader.GetAttribute("name");
					newAchievement.UniqueId = xmlReader.GetAttribute("uniqueId");
					newAchievement.Description = xmlReader.GetAttribute("description");
					// A missing or malformed progressive or reward attribute throws here. Nothing
					// in this method catches it, so parsing stops and the status check doesn't
					// run.
					newAchievement.IsProgressive = System.Boolean.Parse(xmlReader.GetAttribute("progressive"));
					newAchievement.Reward = int.Parse(xmlReader.GetAttribute("reward"));
					
					// Init sub reader 
					XmlReader inner = xmlReader.ReadSubtree();
					// Parse achievement data node... 
					while(inner.Read()) 
					{
						// The subtree reader only sees this Achievement's descendants, so data
						// from the next Achievement never gets attached here.
						if(inner.IsStartElement("AchievementData"))
						{
							// Create achievement data 
							CAchievementData newAchievementData = new CAchievementData();
							// Assign properties
							newAchievementData.AchievementType = (EAchievementType) System.Enum.Parse(typeof(EAchievementType), inner.GetAttribute("type"));
							// Enum.Parse is case sensitive and rejects names outside
							// EAchievementType. That, or a bad target, throws like the attributes
							// above.
							newAchievementData.Target = int.Parse(inner.GetAttribute("target"));
							// Add to achievement data list
							newAchievement.AchievementData.Add(newAchievementData);
						}
					}
					// Add to the list.
					lstAchievements.Add(newAchievement);
				}
			}
			
			// Check achievements status ( progress & unlocked )
			CheckAchievementsStatus();
		}

		/// <summary>
		/// Same path as Start; an empty string parses the XML asset instead.
		/// </summary>
		public void SetDataFromServer(string achievementData)
		{
			ParseAchievementData(achievementData);
		}
		
		/// <summary>
		/// Saved value under the achievement name, e.g. sub entries COINS and FLY start as
		/// "COINS_0,FLY_0@false_false": type_progress pairs, then unlocked_revealed. Achievements
		/// sharing a name share one key.
		/// </summary>
		private void CheckAchievementsStatus()
		{
			for (int i = 0; i < lstAchievements.Count; i++) {
				
				// Get local achievement 
				CAchievement localAchievement = lstAchievements [i];
				try {
					// Get achievement data for this achievement from player prefs
					string achievementData = PlayerPrefs.GetString (localAchievement.AchievementName);
					// No data in prefs for this achievement create new
					if (string.IsNullOrEmpty(achievementData)) {
							
						// For all the subachievements
						for (int subachievement = 0; subachievement < localAchievement.AchievementData.Count; subachievement ++) {
								
							// Data mask = E_ACHIEVEMENT_TYPE1_PROGRESS1,E_ACHIEVEMENT_TYPE2_PROGRESS2@UNLOCKED_REVEALED
							CAchievementData dataAchievment = localAchievement.AchievementData [subachievement];
							// Splitting on "_" later relies on no EAchievementType name containing
							// an underscore.
							achievementData += dataAchievment.AchievementType + "_" + 0;// Type - Progress
							// For all subachievements add commas.
							if (subachievement != localAchievement.AchievementData.Count - 1) {
								achievementData += ",";
							}
						}
						// Add the unlocked state at the end 
						achievementData += "@" + "false" + "_" + "false";
						PlayerPrefs.SetString (localAchievement.AchievementName, achievementData);
													
					}
					// Split datacordingly , for each sub achievement get type and type progrees and assign it to avoid same type of achievements arrangement.
					string[] stringArray = Regex.Split (achievementData, "@");
					// Sub achievements info.	
					string subAchievementsInfo = stringArray [0];
						
					//Single achievement or multiple achievements individually mask:achievement1type_progress1,achievement2type_progress2
					string[] subachievementsArray = Regex.Split (subAchievementsInfo, ",");
						
					// Stored entries pair with definitions by index. Progress is taken only when
					// the type at that index matches; otherwise it keeps its current value. More
					// stored entries than definitions throws into the catch.
					for (int subachievementIndex = 0; subachievementIndex < subachievementsArray.Length; subachievementIndex++) {
						// Sub achievement info.
						string subAchievement = subachievementsArray [subachievementIndex];
							
						// Get type and progress.
						string[] dataArray = Regex.Split (subAchievement, "_");
							
						// Check local achievement match the data acheievement.
						if (localAchievement.AchievementData [subachievementIndex].AchievementType == (EAchievementType)System.Enum.Parse (typeof(EAchievementType), dataArray [0])) {
								
							// Assign progress.
							localAchievement.AchievementData [subachievementIndex].Progress = int.Parse (dataArray [1]);
						}
					}
						
					// Get last element in data array true true , unlocked and revealed.
					string unlockedRevealed = stringArray [1];
						
					// Split it in the underscore achievement1type_progress1 | false_false | unlocked_revealed
					string[] unlockedRevealedArray = Regex.Split (unlockedRevealed, "_");
						
					// Assign unlocked and revealed bools for achievement
					localAchievement.IsUnlocked = System.Boolean.Parse (unlockedRevealedArray [0]);
					localAchievement.IsRevealed = System.Boolean.Parse (unlockedRevealedArray [1]);
						
				} catch (Exception exce) {
					// If something goes wrong with parsing data just delete progress for this achievement. LAME but better LAME than LOST.
					Debug.LogWarning("=> Error parsing Achievement '" +  localAchievement.AchievementName + "' reseting data :: Message : " + exce.Message + " :: Stacktrace : " + exce.StackTrace + " :: Source : " + exce.Source);
					// Removing the key makes the next status check write fresh zero data. Values
					// already assigned in memory during this pass are kept.
					PlayerPrefs.DeleteKey (localAchievement.AchievementName);
				}
			}
		}
		
		/// <summary>
		/// Tracks the achievement.
		/// </summary>
		/// <param name="a_eAchievementType">A_e achievement type.</param>
		/// <param name="progress">Progress.</param>
		public void TrackAchievement(EAchievementType a_eAchievementType,int progress)
		{
			
			// For all the achievements.
			for (int i = 0; i < lstAchievements.Count; i++) {
				
				// Get local achievement.
				CAchievement localAchievement = lstAchievements [i];
				
				// Check is not unlocked not revealed i.e new
				// At the first Updation unlocked and revealed will be true and not progressive would be unchaned any more.
				if (!localAchievement.IsUnlocked && !localAchievement.IsRevealed) {
					// For all sub achievements in this achievement.
					for (int j = 0; j < localAchievement.AchievementData.Count; j++) {
						
						// Get the sub achievement.
						CAchievementData localAchievementData = localAchievement.AchievementData [j];
						// Check type matches.
						if (localAchievementData.AchievementType == a_eAchievementType) {
							
							// Update progress.
							localAchievementData.Progress += progress;
						}
					}
					
					// Check if achievement is accessed
					if (IsAchievementTargetAchieved(localAchievement)) {

						// Every matching sub entry above got the same amount, and negative amounts
						// lower progress. Once both flags are set, later calls skip this
						// achievement, so the event fires once and further progress is ignored.
						localAchievement.IsRevealed = localAchievement.IsUnlocked = true;
						
						// Generate new data 
						string achievementNewData = string.Empty;
						for (int tempSubAch = 0; tempSubAch < localAchievement.AchievementData.Count; tempSubAch++) {
							
							CAchievementData tempSubAchData = localAchievement.AchievementData [tempSubAch];
							// Saved progress can exceed the target, e.g. adding 30 to 90 against a
							// target of 100 stores 120.
							achievementNewData += tempSubAchData.AchievementType + "_" + tempSubAchData.Progress;
							
							// For all subachievements add comas.
							if (tempSubAch != localAchievement.AchievementData.Count - 1) {
								achievementNewData += ",";
							}
						}
						
						// Add the bools unlocked and revealed to true since this achievement is complete.
						achievementNewData += "@" + "true" + "_" + "true";
						
						
						// Update new data
						PlayerPrefs.SetString (localAchievement.AchievementName, achievementNewData);

						// Prefs are written before the event, so listeners already see the
						// unlocked state. The check skips the call when nobody is subscribed.
						if(OnAchievementUnlockedEvent!=null)
						{
							OnAchievementUnlockedEvent(localAchievement.AchievementName, localAchievement.UniqueId, localAchievement.Description, localAchievement.Reward);
						}

					} else if (localAchievement.IsProgressive) {
						
						// Generate new data depending on the progress made if it is a progressive achievement.
						string achievementNewData = string.Empty;
						// Only progressive achievements save partial progress. Non-progressive
						// ones keep it in memory only, so after a restart they resume from what
						// was last saved.
						for (int k = 0; k < localAchievement.AchievementData.Count; k++) {
							
							CAchievementData localSubAchievement = localAchievement.AchievementData [k];
							
							//                      Data mask = E_ACHIEVEMENT_TYPE1_PROGRESS1,E_ACHIEVEMENT_TYPE2_PROGRESS2@UNLOCKED_REVEALED
							achievementNewData += localSubAchievement.AchievementType + "_" + localSubAchievement.Progress;
							
							// For all subachievements add commas
							if (k != localAchievement.AchievementData.Count - 1) {
								achievementNewData += ",";
							}
						}
						
						
						
						// Both locked and revealed are false since achievement is not reached and hence not revealed
						
						// i.e Data mask = E_ACHIEVEMENT_TYPE1_PROGRESS1,E_ACHIEVEMENT_TYPE2_PROGRESS2@false_false
						achievementNewData += "@" + "false" + "_" + "false";
						
						// Update data for this achievement.
						PlayerPrefs.SetString (localAchievement.AchievementName, achievementNewData);

					}
				}
			}
		}
		
		// Check if all the required target for an achievement have been cleared.
		private bool IsAchievementTargetAchieved (CAchievement a_Achievement)
		{
			// For all the sub details in this achievement.
			for (int i = 0; i < a_Achievement.AchievementData.Count; i++) {
				
				// Current achievement.
				CAchievementData subAchievement = a_Achievement.AchievementData [i];
				
				
				// Target not achieved ? return false.
				if (subAchievement.Progress < subAchievement.Target) {
					// One unmet target is enough to block the unlock. With no sub entries the loop
					// never runs, so the next TrackAchievement call of any type unlocks it.
					return false;
				}
			}
			
			// Default return true.
			return true;
		}

		#endregion Class Achievement
	}

	#region AchievementData

	/// <summary>
	/// Description: Class to handle the data regarding achievements.
	/// </summary>
	[System.Serializable]
	public class CAchievement {

		#region Achievement data elements.

		[SerializeField]
		private int	achievementId;

		[SerializeField] 
		private string uniqueId = string.Empty;

		[SerializeField]
		private string	achievementName = string.Empty;

		[SerializeField]
		private string description = string.Empty;

		/// <summary>
		/// Set together on unlock and saved as the unlocked_revealed pair after the "@".
		/// </summary>
		[SerializeField]
		private bool isUnlocked;

		[SerializeField]
		private bool isRevealed;

		[SerializeField]
		private bool isProgressive;

		[SerializeField]
		private int reward;

		/// <summary>
		/// Order follows the XML and the saved string; CheckAchievementsStatus pairs them by index.
		/// </summary>
		[SerializeField]
		private List<CAchievementData> achievementData = new List<CAchievementData>();
	
		#endregion

	
		#region Properties.

		public int AchievementId {
			get {
				return achievementId;
			}
			set {
				achievementId = value;
			}
		}

		public string UniqueId {
			get {
				return uniqueId;
			}
			set {
				uniqueId = value;
			}
		}
		
		public string AchievementName {
			get {
				return this.achievementName;
			}
			set {
				achievementName = value;
			}
		}

		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		
		public bool IsUnlocked {
			get {
				return this.isUnlocked;
			}
			set {
				isUnlocked = value;
			}
		}
		
		public bool IsRevealed {
			get {
				return this.isRevealed;
			}
			set {
				isRevealed = value;
			}
		}
		
		public bool IsProgressive {
			get {
				return this.isProgressive;
			}
			set {
				isProgressive = value;
			}
		}
		
		public List<CAchievementData> AchievementData 
		{
			get {
				return this.achievementData;
			}
			set {
				achievementData = value;
			}
		}

		public int Reward {
			get {
				return this.reward;
			}
			set {
				reward = value;
			}
		}

		#endregion Properties.

	}

	/// <summary>
	/// Description: Class to handle detail regarding achievements.
	/// </summary>
	[System.Serializable]
	public class CAchievementData {

		#region Achievement data element.

		[SerializeField]
		private AchievementTracker.EAchievementType eAchievementType;

		[SerializeField]
		private int progress;

		[SerializeField]
		private int target;

		#endregion Achievement data element.
	
		#region Properties

		public AchievementTracker.EAchievementType AchievementType {
			get {
				return this.eAchievementType;
			}
			set {
				eAchievementType = value;
			}
		}
				
		public int Progress {
			get {
				return this.progress;
			}
			set {
				progress = value;
			}
		}
				
		public int Target {
			get {
				return this.target;
			}
			set {
				target = value;
			}
		}

		#endregion Properties.
	}
	#endregion Achievement Data
}
