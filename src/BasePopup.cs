/// <summary>
/// A menu shown over the open menu through MenuManager.ShowPopup.
/// </summary>
public class BasePopup : BaseMenu
{
}
