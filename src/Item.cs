/// <summary>
/// Shop entry: index, icon and applied sprite paths, price, ownership, selection.
/// </summary>
public class Item
{
	public int index;

	public string sprite;

	public int coin;

	public string realSprite;

	public bool owned;

	public bool selected;
}
