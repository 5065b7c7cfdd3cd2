/// <summary>
/// An NGUI label whose "[key]" text is localized when it starts.
/// </summary>
public class LocalizedUILabel : UILabel
{
	void Start()
	{
		text = Localizator.Localize(text);
	}
}
