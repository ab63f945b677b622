/// <summary>
/// Concrete popup type that adds no members to Popup_Base.
/// </summary>
public class Popup_Simple : Popup_Base
{
}
