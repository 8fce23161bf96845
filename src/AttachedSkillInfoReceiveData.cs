/// <summary>
/// The attached-skill information of one owner card (its card id, index and side), kept apart
/// from what the server sends.
/// </summary>
public class AttachedSkillInfoReceiveData
{
    public int BaseCardId { get; private set; }

    public int OwnerIndex { get; private set; }

    public bool OwnerIsPlayer { get; private set; }

    public AttachedSkillInfoReceiveData(int baseCardId, int ownerIndex, bool ownerIsPlayer)
    {
        BaseCardId = baseCardId;
        OwnerIndex = ownerIndex;
        OwnerIsPlayer = ownerIsPlayer;
    }
}
