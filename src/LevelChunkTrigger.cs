using UnityEngine;

/// <summary>
/// Trigger volume that hands level tiles back to the tiler once they leave it.
/// </summary>
public class LevelChunkTrigger : MonoBehaviour {
    [SerializeField]
    private LevelTiler m_lvlTiler = null;
    public LevelTiler LvlTiler
    {
        get
        {
            return m_lvlTiler;

        }
        set
        {
            m_lvlTiler = value;
        }
    }
    void Start ()
    {
        GameObject tiler = GameObject.FindGameObjectWithTag("LevelTiler");

        // A tiler assigned in the inspector takes priority over the tagged one found in the scene.
        if (tiler && m_lvlTiler == null)
        {
            m_lvlTiler = tiler.GetComponent<LevelTiler>();
        }
        
	}

    void OnTriggerExit(Collider other)
    {
        if(m_lvlTiler)
        {
			if (other.tag == "LevelTile") 
			{
				// The pooled object is the tile root, a child of the tiler: a tagged root is passed
				// itself, a tagged collider under it passes its parent.
				m_lvlTiler.RemoveLevelItem(other.transform.parent == m_lvlTiler.transform ? other.gameObject : other.gameObject.transform.parent.gameObject);
			}     
        }
        else
        {
            DebugUtils.Warning("LevelChunk Trigger :: Level tiler not found " + name);
        }
    }

    void OnTriggerEnter(Collider other)
    {
		if (other.tag == "LevelTile") 
		{
		}     
		
    }
}
