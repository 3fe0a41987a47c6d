// Stand-in for MyGUI.Managed: the engine only holds these types in static fields.
namespace MyGUI.Managed
{
    public class Gui
    {
    }

    public class GuiFactory
    {
    }
}
