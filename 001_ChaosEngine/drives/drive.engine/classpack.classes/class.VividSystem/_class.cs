// The engine's system logic. VividApp's tool mode compiles this file at run time, calls
// InitVividSystem before it loads the user's app, and hangs it under the root as
// "VividSystemLogic".
using ChaosEngine.EngineCore;

public class VividSystem : NodeLogic
{
    public VividApp App;

    public VividSystem() : base("VividSystem")
    {
    }

    public void InitVividSystem(VividApp app)
    {
        App = app;
    }
}
