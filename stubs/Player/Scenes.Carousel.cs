// Stand-in for the character carousel of the "MainMenu" Unity scene: three characters spread on a
// circle under a turning object, and the podium trigger in front that picks the one standing on it.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Builds the carousel and sets MainMenu's m_RotationObject and m_chars.</summary>
    static void BuildCarousel(MainMenu menu)
    {
        GameObject carousel = Obj("Carousel");
        Add<Rotate>(carousel);
        Add<AutoPositionInCircle>(carousel, "radius", 5f);
        var chars = new List<GameObject>();
        for (int id = 0; id < 3; id++)
        {
            GameObject c = Obj("Character" + id, carousel);
            Add<BoxCollider>(c, "size", new Vector3(1f, 2f, 1f));
            Add<CharacterSelectTrigger>(c, "m_CharacterID", id);
            chars.Add(c);
        }
        GameObject podium = Obj("Podium");
        podium.transform.position = new Vector3(0f, 0f, 5f);
        Add<BoxCollider>(podium, "isTrigger", true);
        Set(menu, "m_RotationObject", carousel);
        Set(menu, "m_chars", chars);
    }

    /// <summary>The first scene's character list: one placeholder prefab per character, each with its animator.</summary>
    static LevelDataScriptableObject CharacterList()
    {
        var list = ScriptableObject.CreateInstance<LevelDataScriptableObject>();
        for (int id = 0; id < 3; id++)
        {
            GameObject model = Obj("Character" + id);
            Add<AnimationController>(model, "animationControllerRef", Add<Animator>(model));
            list.AddGOC("Character" + id, new List<GameObject> { Host.Prefab(model) });
        }
        return list;
    }
}
