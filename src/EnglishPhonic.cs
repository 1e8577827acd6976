using System;
using UnityEngine;

[Serializable]
public class EnglishPhonic : Phonic
{
	[SerializeField]
	private PhonicEnum sound;

	public override int PlayPhonicSound(ZenvoRix.SoundPlayer soundPlayer)
	{
		// Default plays nothing; the finished event fires at once and -1 is returned.
		if(sound == PhonicEnum.Default)
		{
			SendOnPhonicSoundPlayFinishedEvent();
			soundId = -1;
		}
		else
		{
			// The handler is added on every call and is never removed here.
			soundPlayer.OnSoundComplete += OnSoundPhonicComplete;
			soundId = soundPlayer.Play(PhonicHelper.Instance.GetSoundNameByPhonicEnum(sound));

			//if the sound was not played due to a missing sound file play the empty sound instead
			if(soundId == -1)
			{
				// A -1 from Play is treated as a missing file, and the "Empty" sound is played in
				// its place.
				soundId = soundPlayer.Play("Empty");
			}
		}
			
		return soundId;
	}

	public string GetAssetName()
	{
		// Keeps the text after the last underscore. For "X_ab" this gives "ab"; a name with no
		// underscore is returned whole.
		string soundName = sound.ToString();
		int lastIndex = soundName.LastIndexOf('_')+1;

		return soundName.Substring(lastIndex,soundName.Length - lastIndex);
	}
}
