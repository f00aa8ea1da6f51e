/*
 * Names a scene. BuildName falls back to Name when omitted or empty, so new SceneContext("Game")
 * sets both to "Game".
 */
using UnityEngine;

public class SceneContext
{
    public string Name
    {
        get;
        protected set;
    }

    public string BuildName
    {
        get;
        protected set;
    }

    public SceneContext(string name, string buildName = null)
    {
        this.Name = name;
        if(string.IsNullOrEmpty(buildName))
        {
            this.BuildName = this.Name;
        }
        else
        {
            this.BuildName = buildName;
        }
    }
}
