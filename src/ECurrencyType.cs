/// <summary>
/// Gold is the soft currency, crystals the hard one. Stored in skill and weapon assets.
/// </summary>
public enum ECurrencyType
{
	SoftCurrency = 0,
	HardCurrency = 1,
	Gold = SoftCurrency
}
