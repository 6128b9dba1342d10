/*
 * At Start, saves the inspector's dataclass values through SaveObject under a fixed PlayerPrefs
 * key, reloads them, and logs the copy using its ToString.
 */
using System;
using UnityEngine;


public class SaveObjTesting : MonoBehaviour
{
    SaveObject<dataclass> savedData = new SaveObject<dataclass>();
    [SerializeField] dataclass dataObj = new dataclass();
	void Start ()
	{
        savedData.Init("PrefKeyDataObject");
        savedData.Save(dataObj);
        var loaded = savedData.GetObj();
        Debug.Log(loaded);
	}

}

[Serializable]
class dataclass
{
    public int t ;
    public string s = null;
    public override string ToString()
    {
        return "t:" + t + "  s:" + s;
    }
}
