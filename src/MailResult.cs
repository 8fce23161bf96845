/// <summary>
/// What became of one gift when the player received gifts (gift/receive_gift): the gift, and
/// whether it was received or refused (as when the goods' limit is reached).
/// </summary>
public class MailResult
{
    public long present_id;
    public int reward_type;
    public long reward_detail_id;
    public int reward_number;
    public int result;

    public bool IsReceived
    {
        get { return result == 0; }
    }
}
