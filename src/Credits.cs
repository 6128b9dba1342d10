/*
 * Fills a UI Text with the whole contents of the assigned text asset once, in Start, and does
 * nothing after that.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Credits : MonoBehaviour {

    public TextAsset m_CreditsTextFile;
    public Text m_CreditsDisplay;          // Back reference to the Text component
    public float speed = 0.1f;
    private RectTransform _rectTransform;
    private Vector3 basePos;

    void Start()
    {
        if (m_CreditsTextFile.text != null)
            m_CreditsDisplay.text = m_CreditsTextFile.text;
    }
}
