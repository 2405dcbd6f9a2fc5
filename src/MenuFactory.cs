public class MenuFactory
{
	public static BaseMenu getMenu(string menu)
	{
		BaseMenu result = null;
		string text = menu;
		if (text != null)
		{
			if (!(text == "Home"))
			{
				if (!(text == "GamePause"))
				{
					if (!(text == "GameOver"))
					{
						if (text == "Comment")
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
