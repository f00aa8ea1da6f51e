/*
 * Static helpers that turn a short sound name into a Resources path under Sounds/Effect or
 * Sounds/Music and pass it to the AudioController singleton. The two effect methods play only when
 * the GameOptions flag each one checks is on. Background music uses a cached clip when there is
 * one, otherwise it plays by path, looping at volume 1.0.
 */
using UnityEngine;

public class SoundHelper : MonoBehaviour {

	/// <summary>
	/// 按钮的点击音效
	/// </summary>
	/// <param name="name">Name.按钮名字</param>
	public static void PlaySound(string name)
	{
		if (GameOptions.Instance.IsBtnSoundOn)
		{
			MonoSingleton<AudioController>.Instance.PlaySound(string.Format("Sounds/Effect/{0}", name));
		}
	}

	/// <summary>
	/// 播放游戏音效的接口函数
	/// </summary>
	/// <param name="name">Name.播放文件名字</param>
	public static void PlaySoundEffect(string name)
	{
		if(GameOptions.Instance.IsBgMusicOn)
		{
			MonoSingleton<AudioController>.Instance.PlaySoundEffect(string.Format("Sounds/Effect/{0}", name));
		}
	}

	/// <summary>
	/// 改变背景音乐，如果是用缓存的clip就切换到开始播放的接口，否则切换到资源读取的音频播放
	/// </summary>
	/// <param name="name">Name.改变的BGM名称</param>
	public static void ChangeBackgroundMusic(string name)
	{
		PlayBackgroundMusic(name);
	}

	/// <summary>
	/// 背景音乐开始播放
	/// </summary>
	/// <param name="name">Name.播放背景音乐的名称</param>
	public static void PlayBackgroundMusic(string name)
	{
		// The name is recorded as the current background sound before playing, whether or not the
		// clip comes from the cache.
		MonoSingleton<AudioController>.Instance.CurrentBackgroundSound = name;
		AudioClip clip;
		if(MonoSingleton<AudioController>.Instance.TryGetCacheAudioClip(name, out clip)) 
		{
			MonoSingleton<AudioController>.Instance.PlayBackgroundMusic(clip, 1.0f, true);
		} 
		else 
		{
			MonoSingleton<AudioController>.Instance.PlayBackgroundMusic(string.Format("Sounds/Music/{0}", name), 1.0f, true);
		}
	}


}
