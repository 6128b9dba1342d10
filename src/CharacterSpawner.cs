using UnityEngine;

/// <summary>
/// This is he script that is attached to the 4th character icon.
/// All it does is spawn in a character as the currently selected
/// character.
/// </summary>
public class CharacterSpawner : MonoBehaviour 
{
    [SerializeField] 
    private int m_SelectedCharacter;

    /* ======================================================== */

    public int SelectedCharacter
    {
        get
        {
            return m_SelectedCharacter;
        }
        set
        {
            this.m_SelectedCharacter = value;
        }
    }

    /* ======================================================== */

    // Use this for initialization
    void Start() 
    {
        // In multiplayer the character is spawned by another call to SpawnCharacter, not here.
        if( GameManager.I && !GameManager.I.IsMultiplayerMode())
        {
            int lastSelectedCharacter = GameVars.SelectedCharacter;
            SpawnCharacter(lastSelectedCharacter);
        }
    }

    /* ======================================================== */

    public void SpawnCharacter(int a_selectedCharacter)
    {
        this.SelectedCharacter = a_selectedCharacter;

        GameObject selectedCharacter = GameManager.I.GetCharacter(this.SelectedCharacter);

        if(selectedCharacter)
        {
            GameObject character = Instantiate(selectedCharacter) as GameObject;
            character.transform.parent = gameObject.transform;
            // Offset 0.33 down inside the icon, then turned 90 degrees around Y to face sideways.
            character.transform.localPosition = new Vector3(0f, -0.33f, 0f);
            character.transform.rotation = Quaternion.identity;

            character.transform.Rotate(0f, 90f, 0f);
            // Any component on the spawned object with PlayAnimation receives this; with none
            // present, SendMessage logs an error.
            character.SendMessage("PlayAnimation", AnimationController.E_ANIMATIONS.IDLE);
        }
    }
}
