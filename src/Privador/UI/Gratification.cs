/*
 * Feedback effects for the UI, reached through a static instance set in Awake. Start loads the
 * damage-points and level-up popup prefabs from Resources and caches the Animator on each prefab's
 * first child, so it must run before the popup methods. LevelUpText and DamagePointsSpawn are
 * meant to be called once per frame. Both add Time.deltaTime to one shared time field, create a
 * popup on the first call, and destroy it after a limit. ScoreTicker is a coroutine that counts
 * text toward a target score, and UpdatePlayerHealth subtracts damage from a health bar's fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Privador.UI
{
    public class Gratification : MonoBehaviour
    {
        // The fields
        static Gratification _instance;
        bool isDamagePrefabCreated = false;
        bool isLevelUpPrefabCreated = false;

        GameObject damagePointsPopUp;
        GameObject levelUpPopUp;

        Animator floatingPoints;
        Animator levelUp;

        GameObject popUpDamage;
        GameObject popUpLevel;

        /// <summary>
        /// Shared by LevelUpText and DamagePointsSpawn, so calling both in the same frames advances
        /// one clock for both and either one can reset it to 0.
        /// </summary>
        float time = 0f;

        /// <summary>
        /// Null until some instance's Awake runs; a later instance overwrites it.
        /// </summary>
        public static Gratification Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // Damage Points Prefab
            damagePointsPopUp = Resources.Load("Popups/DamagePoints") as GameObject;
            levelUpPopUp = Resources.Load("Popups/LevelUpText") as GameObject;

            // Taken from the loaded prefab assets themselves, before any copy is instantiated.
            floatingPoints = damagePointsPopUp.transform.GetChild(0).GetComponent<Animator>();
            levelUp = levelUpPopUp.transform.GetChild(0).GetComponent<Animator>();
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
            }
        }

        // Method to show the "Level Up" Text Popup
        public void LevelUpText(string textToDisplay)
        {
            // At 60 frames per second, t passes 1 after about 60 calls. The popup is created on
            // the first call and destroyed on the first call where t exceeds 1. If t is exactly 1,
            // neither branch runs.
            time += Time.deltaTime;
            float t = time;
            Debug.Log("time" + t);
            if (t < 1)
            {
                if (isLevelUpPrefabCreated == false)
                {
                    popUpLevel = Instantiate(levelUpPopUp, transform.position, Quaternion.identity) as GameObject;
                    // The prefab must have a direct child named Text that carries a Text
                    // component.
                    popUpLevel.transform.FindChild("Text").GetComponent<Text>().text = textToDisplay;
                    isLevelUpPrefabCreated = true;
                    popUpLevel.transform.SetParent(this.gameObject.transform);
                    levelUp.StartPlayback();
                }
            }
            else if (t > 1)
            {
                Destroy(popUpLevel);
                isLevelUpPrefabCreated = false;
                time = 0;
            }
        }

        // Method to Spawn the Animating Damage Points
        public void DamagePointsSpawn(Vector3 damagePoint, int pointsWon, float duration, Camera mainCamera)
        {
            // Dividing by delay doubles the rate: with duration 2, the popup lasts until the
            // accumulated frame time passes 1 second, because t is time divided by 0.5.
            float delay = 0.5f;
            time += Time.deltaTime;
            float t = time / delay;
            if (t < duration)
            {
                if (isDamagePrefabCreated == false)
                {
                    floatingPoints.StartPlayback();
                    popUpDamage = Instantiate(damagePointsPopUp, damagePoint, Quaternion.identity) as GameObject;
                    // The prefab must have a child path DamagePoints/Text that carries a Text
                    // component.
                    popUpDamage.transform.FindChild("DamagePoints/Text").GetComponent<Text>().text = pointsWon.ToString();
                    isDamagePrefabCreated = true;
                    popUpDamage.transform.SetParent(this.gameObject.transform);
                }
            }
            else if (t > duration)
            {
                Destroy(popUpDamage);
                isDamagePrefabCreated = false;
                time = 0;
            }
        }

        // Score Ticker
        public IEnumerator ScoreTicker(int currentScore, int targetScore, Text targetText, int delta)
        {
            // MoveTowards moves by at most delta per frame without overshooting. From 0 to 95 with
            // delta 10, the text shows 10, 20 and so on to 90, then 95, over ten frames. Delta
            // must be positive for the loop to reach the target.
            while (currentScore != targetScore)
            {
                currentScore = Mathf.FloorToInt(Mathf.MoveTowards(currentScore, targetScore, delta));
                // The format string "0" prints the whole number with no decimal places.
                targetText.text = currentScore.ToString("0");
                //Wait a frame
                yield return null;
            }
            currentScore = targetScore;
            targetText.text = currentScore.ToString("0");
        }

        // Decreasing Player Health of the Player on Hit
        public void UpdatePlayerHealth(int val, Image playerHealthBar)
        {
            // val is a percentage of a full bar: a fillAmount of 0.8 hit with val 25 becomes 0.8 -
            // 0.25 = 0.55.
            float currentHealth = playerHealthBar.fillAmount;
            float updateHealth = val / 100f;
            Debug.Log("targetvalue" + updateHealth);
            updateHealth = currentHealth - updateHealth;
            playerHealthBar.fillAmount = updateHealth;
        }
    }
}
