/*
 * Subclasses the engine's app base, passes fixed constructor arguments to it, and overrides the
 * init, update and draw methods with empty bodies.
 */
using ChaosEngine;
using ChaosEngine.EngineCore;

namespace ExampleTemplateBasic {
    public class ExampleApp : VividApp {
        public ExampleApp() : base(800, 600, false, "Example1", "DX11") {

        }
        public override void InitApp() {

        }


        public override void UpdateApp() {

        }

        public override void DrawApp() {

        }

    }
}
