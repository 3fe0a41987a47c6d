/*
 * Subclasses vApp, passing fixed constructor arguments to its base, and overrides InitApp,
 * UpdateApp and DrawApp with empty bodies for the example to fill in.
 */
using ChaosEngine.EngineCore;

namespace ExampleTemplateBasic
{
    public class ExampleApp : vApp
    {
        public ExampleApp()
            : base(800,600, false, "Example1", "DX10")
        {
        }

        public override void InitApp()
        {
        }

        public override void UpdateApp()
        {
        }

        public override void DrawApp()
        {
        }
    }
}
