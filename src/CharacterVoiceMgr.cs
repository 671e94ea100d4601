/*
 * After Init registers it with the listener manager, it handles events sent to it. For an event
 * whose name starts with the prefix, it plays a 2D narration sound named from the stored character
 * index and the rest of the name. For example, CharacterVoice_Die with index 3 plays Voice_3_Die.
 * It returns true for every event.
 */
using RennoTro;

// Plays the chosen character's voice line when a "CharacterVoice_<type>" event is sent.
public class CharacterVoiceMgr : IListener
{
	public enum CharacterVoiceType
	{
		Start,
		GainItem,
		Die,
		ChangeChar,
		ChoiceChar,
	}

	const string EventPrefix = "CharacterVoice_";
	static int s_voiceCharacterIndex;

	public static void SetVoiceCharacterIndex(int index)
	{
		s_voiceCharacterIndex = index;
	}

	public void Init()
	{
		MonoSingleton<ListenerManager>.instance.AddListener(this);
	}

	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName.StartsWith(EventPrefix))
			SoundMgr.PlaySound2D(ESOUND_TYPE.Narration, "Voice_" + s_voiceCharacterIndex + "_" + eventName.Substring(EventPrefix.Length));
		return true;
	}
}
