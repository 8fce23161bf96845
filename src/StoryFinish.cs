/// <summary>
/// Response for finishing a story, with its detail in data.
/// </summary>
public class StoryFinish : HeaderData
{
	public StoryFinishDetail data;
}
