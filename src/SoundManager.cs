/// <summary>
/// What a screen asks of the sound manager (GameMgr.GetSoundMgr()): play a sound effect.
/// </summary>
public interface SoundManager
{
	void PlaySe(Se.TYPE type, bool isSeSysSummonLandingDuplicateCheck = false);
}

public partial class SoundMgr : SoundManager
{
}
