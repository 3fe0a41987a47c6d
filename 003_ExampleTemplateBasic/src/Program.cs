/*
 * Entry point: builds one ExampleApp and calls its Run with 60.
 */
namespace ExampleTemplateBasic
{
    class Program
    {
        static void Main(string[] args)
        {
            ExampleApp exampleApp = new ExampleApp();
            
            exampleApp.Run(60);
        }
    }
}
