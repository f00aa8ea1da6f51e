/*
 * Lazy singleton that loads hint entries from a JSON TextAsset in Resources on first access and
 * keys them by level. GetVO maps a level id to its LevelVO, swaps in a different hint level for a
 * few specific levels, and returns null when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintManager
{
	private static HintManager instance;
	public static HintManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HintManager();
				_hintVos = new Dictionary<int, HintVO>();
				ParseJson();
			}
			return instance;
		}
	}

	private static readonly string assetPath = "Config/Hint/GameHint";
	private static Dictionary<int, HintVO> _hintVos;

	private HintManager()
	{
	}

	public HintVO GetVO(int levelId)
	{
		Debug.Log(levelId);
		LevelVO levelVO = GameData.GetLevelVoByLevel(levelId);
		int level = levelVO.Level;
		Debug.Log(level);
		// Level 1002 picks a different hint entry depending on PassCount; a 1002 with any other
		// PassCount keeps its own number.
		if (level == 1002 && levelVO.PassCount == 0) {
			level = 4;
		} else if (level == 1002 && levelVO.PassCount == 1) {
			level = 6;
		} else if (level == 1003) {
			level = 5;
		} else if (level == 1004) {
			level = 23;
		}

		if (_hintVos != null && _hintVos.ContainsKey(level))
			return _hintVos[level];
		return null;
	}

	private static void ParseJson()
	{
		try
		{
			var vos = JsonUtility.FromJson<GameHintVo>(Resources.Load<TextAsset>(assetPath).text).HintVos;
			foreach (var vo in vos)
			{
				// Dictionary.Add throws on a duplicate Level; control then lands in the catch, so
				// only the entries added before it remain.
				_hintVos.Add(vo.Level, vo);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Parse story.json failed: " + e.StackTrace);
		}
	}
}

[Serializable]
public class HintVO
{
	public int Level;
	public int Price;
	public List<HintStep> Step;

	[Serializable]
	public class HintStep
	{
		public string PicName;
		public string Message;
	}
}
