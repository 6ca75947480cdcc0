/// <summary>
/// Plain holder of UI label strings, one public field per text.
/// </summary>
public class LanguageTexts
{
	public string Score;
	public string Continue;
	public string Skip;
	public string BestScore;
	public string Level;
	public string Bonus;
}
