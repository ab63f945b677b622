namespace RENNOTIA.FeatureSupport
{
	/// <summary>
	/// Device features that can be switched off on weaker hardware.
	/// </summary>
	public enum FeatureType
	{
		FracturedDestruction,
		Vignette
	}
}
