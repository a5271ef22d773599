using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class sceneManager : MonoBehaviour
{
    static sceneManager instance;

    // each scene holds where every placeable stands in it
    List<Dictionary<Placeable, Vector3>> scenes = new List<Dictionary<Placeable, Vector3>>();

    // the scene the world rests on, or -1 between scenes
    int restingScene = -1;

    public static sceneManager getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        scenes.Add(worldNow());
    }

    Dictionary<Placeable, Vector3> worldNow()
    {
        return FindObjectsOfType<Placeable>().ToDictionary(p => p, p => p.transform.position);
    }

    public int getSceneCount()
    {
        return scenes.Count;
    }

    public void addScene(int sceneNum)
    {
        scenes.Insert(sceneNum, worldNow());
    }

    public void deleteScene(int sceneNum, float currentScene)
    {
        scenes.RemoveAt(sceneNum);
        // what the world shows now belongs to the deleted scene alone
        restingScene = -1;
    }

    public void clearAll()
    {
        scenes.Clear();
        scenes.Add(worldNow());
        restingScene = -1;
    }

    public void setToSceneTime(float time)
    {
        // a placeable moved while a scene is shown stays moved in that scene
        if (restingScene >= 0) scenes[restingScene] = worldNow();
        restingScene = time % 1 == 0 ? (int)time : -1;

        Dictionary<Placeable, Vector3> from = scenes[(int)time];
        Dictionary<Placeable, Vector3> to = scenes[Math.Min((int)time + 1, scenes.Count - 1)];
        foreach (Placeable p in from.Keys)
        {
            p.transform.position = Vector3.Lerp(from[p], to[p], time % 1);
        }
    }
}
