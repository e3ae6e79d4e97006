/*
 * Persistent audio manager found in the scene by the object name "SoundMgr". Whichever of the
 * GetInstance getter and Awake runs first builds the instance: it loads the SoundMixer resource,
 * adds one looping BGM AudioSource and five SE AudioSources routed to the mixer's BGM and SE
 * groups, creates empty clip caches, and keeps the object across scene loads. LoadBGM and LoadSE
 * cache clips by file name, and PlayBGM and PlaySE play only names that are already cached. Mute
 * and UnMute set exposed mixer volumes by keyword.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundMgr : MonoBehaviour
{
	static SoundMgr m_instance = null;

	/// <summary>
	/// Size of the SE AudioSource pool that PlaySE picks from.
	/// </summary>
	const int SE_AUDIO_SOURCE = 5;

	Dictionary<string, AudioClip> m_bgmList = null;
	Dictionary<string, AudioClip> m_seList = null;

	AudioSource m_bgmAudioSource = null;
	AudioSource[] m_seAudioSource = null;

	AudioMixer m_mixer = null;
	AudioMixerGroup m_bgmMixerGroup = null;
	AudioMixerGroup m_seMixerGroup = null;

	public static SoundMgr GetInstance //インスタンス
	{
		get
		{
			if (m_instance == null)
			{
				// GameObject.Find returns only an active object named exactly "SoundMgr".
				m_instance = GameObject.Find("SoundMgr").GetComponent<SoundMgr>();

				AudioMixer mixer = Resources.Load("Sounds/SoundMixer") as AudioMixer;
				m_instance.m_mixer = mixer;

				var bgmmixergrouparray = mixer.FindMatchingGroups("BGM");
				// FindMatchingGroups can return several groups; for both BGM and SE, the last
				// group returned is used.
				m_instance.m_bgmMixerGroup = bgmmixergrouparray[bgmmixergrouparray.Length - 1];

				var semixergrouparray = mixer.FindMatchingGroups("SE");
				m_instance.m_seMixerGroup = semixergrouparray[semixergrouparray.Length - 1];

				//BGM
				m_instance.m_bgmAudioSource = m_instance.gameObject.AddComponent<AudioSource>();
				m_instance.m_bgmAudioSource.outputAudioMixerGroup = m_instance.m_bgmMixerGroup;
				m_instance.m_bgmAudioSource.playOnAwake = false;
				m_instance.m_bgmAudioSource.loop = true;

				//SE
				m_instance.m_seAudioSource = new AudioSource[SE_AUDIO_SOURCE];
				for (int i = 0; i < SE_AUDIO_SOURCE; i++)
				{
					m_instance.m_seAudioSource[i] = m_instance.gameObject.AddComponent<AudioSource>();
					m_instance.m_seAudioSource[i].outputAudioMixerGroup = m_instance.m_seMixerGroup;
				}

				m_instance.m_bgmList = new Dictionary<string, AudioClip>();
				m_instance.m_seList = new Dictionary<string, AudioClip>();

				// DontDestroyOnLoad on the component keeps its GameObject, with the added sources
				// and caches, across scene loads.
				DontDestroyOnLoad(m_instance);
			}
			return m_instance;
		}
	}

	//リソース以下のファイルを指定
	public void LoadBGM(string in_fileName)
	{
		// If the name is already cached, only the source's clip is switched; nothing is reloaded
		// or played.
		if (m_bgmList.ContainsKey(in_fileName))
		{
			m_bgmAudioSource.clip = m_bgmList[in_fileName];
			return;
		}

		// The path is relative to a Resources folder, so "Title" loads Sounds/BGM/Title. The clip
		// is cached under the bare name.
		AudioClip bgmSound = Resources.Load("Sounds/BGM/" + in_fileName) as AudioClip;

		m_bgmList.Add(in_fileName, bgmSound);
		m_bgmAudioSource.clip = bgmSound;
	}
	//リソース以下のファイルを指定
	public void LoadSE(string in_fileName)
	{
		// An already cached name is left as it is; LoadSE only loads, it never plays.
		if (m_seList.ContainsKey(in_fileName))
		{
			return;
		}

		AudioClip seSound = Resources.Load("Sounds/SE/" + in_fileName) as AudioClip;

		m_seList.Add(in_fileName, seSound);
	}
	// 注：読み込み済みのBGMかをチェックするので、事前にLoadBGMを行ってください
	public bool PlayBGM(string in_fileName, bool in_loopFlg)
	{
		// A name never passed to LoadBGM returns false here and leaves the current music alone.
		if (!m_bgmList.ContainsKey(in_fileName)) return false;

		// 同じ音楽だったら何もしない
		if (m_bgmAudioSource.clip.name.Contains(in_fileName)
			&& m_bgmAudioSource.isPlaying)
		{
			return false;
		}

		m_bgmAudioSource.Stop();
		m_bgmAudioSource.clip = m_bgmList[in_fileName];

		// Looping is set on every call, and LoadBGM does not reset it.
		m_bgmAudioSource.loop = in_loopFlg;

		m_bgmAudioSource.Play();

		return true;
	}
	// 注：読み込み済みのSEかをチェックするので、事前にLoadSEを行ってください
	public bool PlaySE(string in_fileName)
	{
		if (!m_seList.ContainsKey(in_fileName)) return false;

		// The first idle source in index order wins. If all five are busy, the source furthest
		// through its clip, as a fraction of the clip's length, is reused. For example, busy
		// ratios 0.2, 0.9, 0.5, 0.4 and 0.7 pick index 1. Every loop pass either sets sourceIndex
		// or breaks, so it is never left at -1.
		int sourceIndex = -1;

		float savePlayPositionRatio = -1;
		for (int i = 0; i < SE_AUDIO_SOURCE; i++)
		{
			if (m_seAudioSource[i].isPlaying)
			{
				float lengthSec = m_seAudioSource[i].clip.length;
				float timeSec = m_seAudioSource[i].time;

				float playPositionRatio = timeSec;

				// Time divided by length; for example, 1.5 s into a 2 s clip gives 0.75.
				playPositionRatio *= 1.0f / lengthSec;

				if (playPositionRatio > savePlayPositionRatio)
				{
					sourceIndex = i;
					savePlayPositionRatio = playPositionRatio;
				}
			}
			else
			{
				m_seAudioSource[i].Stop();
				// The idle source's clip is set to this effect, so a later call measures its
				// progress against this clip's length.
				m_seAudioSource[i].clip = m_seList[in_fileName];

				sourceIndex = i;
				break;
			}
		}
		// A stolen busy source keeps its clip and plays in_fileName over it.
		m_seAudioSource[sourceIndex].PlayOneShot(m_seList[in_fileName]);

		return true;
	}
	/// <summary>
	/// Only the cached entry is removed. The BGM source keeps its current clip, and PlayBGM returns
	/// false for this name until LoadBGM runs again.
	/// </summary>
	public void RemoveBGM(string in_BGMName)
	{
		if (m_bgmList.ContainsKey(in_BGMName))
		{
			m_bgmList.Remove(in_BGMName);
		}
	}
	void Awake()
	{
		// The first initialisation, here or in GetInstance, wins; any later Awake sets nothing up.
		if (m_instance != null)
		{
			return;
		}
		else
		{
			m_instance = GameObject.Find("SoundMgr").GetComponent<SoundMgr>();

			AudioMixer mixer = Resources.Load("Sounds/SoundMixer") as AudioMixer;
			m_instance.m_mixer = mixer;

			var bgmmixergrouparray = mixer.FindMatchingGroups("BGM");
			m_instance.m_bgmMixerGroup = bgmmixergrouparray[bgmmixergrouparray.Length - 1];

			var semixergrouparray = mixer.FindMatchingGroups("SE");
			m_instance.m_seMixerGroup = semixergrouparray[semixergrouparray.Length - 1];

			//BGM
			m_instance.m_bgmAudioSource = m_instance.gameObject.AddComponent<AudioSource>();
			m_instance.m_bgmAudioSource.outputAudioMixerGroup = m_instance.m_bgmMixerGroup;
			m_instance.m_bgmAudioSource.playOnAwake = false;
			m_instance.m_bgmAudioSource.loop = true;

			//SE
			m_instance.m_seAudioSource = new AudioSource[SE_AUDIO_SOURCE];
			for (int i = 0; i < SE_AUDIO_SOURCE; i++)
			{
				m_instance.m_seAudioSource[i] = m_instance.gameObject.AddComponent<AudioSource>();
				m_instance.m_seAudioSource[i].outputAudioMixerGroup = m_instance.m_seMixerGroup;
			}

			m_instance.m_bgmList = new Dictionary<string, AudioClip>();
			m_instance.m_seList = new Dictionary<string, AudioClip>();

			DontDestroyOnLoad(m_instance);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Mute(string in_keyword)
	{
		// A keyword containing "BGM" is treated as BGM even if it also contains "SE". A keyword
		// matching neither does nothing.
		if (in_keyword.Contains("BGM"))
		{
			// -80 dB is the mixer's minimum volume. The mixer must expose parameters named
			// "BGMVolume" and "SEVolume". Muting BGM also stops its source.
			m_mixer.SetFloat("BGMVolume", -80f);
			m_bgmAudioSource.Stop();
		}
		else if (in_keyword.Contains("SE"))
		{
			m_mixer.SetFloat("SEVolume", -80f);
		}
	}
	public void UnMute(string in_keyword)
	{
		if (in_keyword.Contains("BGM"))
		{
			m_mixer.SetFloat("BGMVolume", 0f);
			// Play after Stop restarts the current BGM clip from its beginning rather than
			// resuming it.
			m_bgmAudioSource.Play();
		}
		else if (in_keyword.Contains("SE"))
		{
			m_mixer.SetFloat("SEVolume", 0f);
		}
	}
}
