/// <summary>
/// Registry slot in Scripts; the menu is run by InterfaceScript and MenuPanel.
/// </summary>
public class MenuScript {
}
