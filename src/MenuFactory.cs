/// <summary>
/// Builds an uninitialized menu for "Home", "GamePause", "GameOver" or "Comment"; any other name or
/// null yields null. Callers must call init.
/// </summary>
public class MenuFactory
{
	public static BaseMenu getMenu(string menu)
	{
		BaseMenu result = null;
		if (menu != null)
		{
			if (!(menu == "Home"))
			{
				if (!(menu == "GamePause"))
				{
					if (!(menu == "GameOver"))
					{
						if (menu == "Comment")
						{
							result = new CommentMenu();
						}
					}
					else
					{
						result = new GameOverMenu();
					}
				}
				else
				{
					result = new GamePauseMenu();
				}
			}
			else
			{
				result = new HomeMenu();
			}
		}
		return result;
	}
}
