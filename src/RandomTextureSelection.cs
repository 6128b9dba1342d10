/*
 * On Start, picks one texture at random from texs and assigns it to the RawImage that
 * RequireComponent keeps on the same object; an empty array leaves the image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RawImage))]
public class RandomTextureSelection : MonoBehaviour
{

    [SerializeField]
    Texture[] texs;

    RawImage image;

    // Use this for initialization
	void Start ()
    {
        // The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
        // Length - 1.
        int ranNumber = UnityEngine.Random.Range(0, texs.Length);
        if (texs != null && texs.Length > 0)
        {
            image = GetComponent<RawImage>();
            image.texture = texs[ranNumber];
        }
    }
}
