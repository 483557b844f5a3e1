/// <summary>
/// Holds one set name and its hit count, both set by the constructor.
/// </summary>
public class SlotScatterHitData
{
	public string setName;
	public int hits;

	public SlotScatterHitData(string setName, int hits)
	{
		this.setName = setName;
		this.hits = hits;
	}
}
