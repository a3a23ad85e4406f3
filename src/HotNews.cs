/// <summary>
/// One main-page news item (MAIN_PAGE_RES): image URL, text, replay name and viewer count.
/// </summary>
public class HotNews
{
	public string img;
	public string desc;
	public string replay;
	public int auditor;
}
