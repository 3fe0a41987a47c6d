/*
 * Entry point that creates the example app and starts it by calling Run with 60.
 */
using ChaosEngine;

namespace ExampleTemplateBasic {
    class Program {
        static void Main(string[] args) {
            ExampleApp myExampleApp = new ExampleApp();
            myExampleApp.Run(60);
        }
    }
}
