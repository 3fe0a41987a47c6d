// Stand-in for SlimDX.Windows: a plain Windows Forms window and the loop that drives it.
using System.Windows.Forms;

namespace SlimDX.Windows
{
    public delegate void MainLoop();

    public class RenderForm : Form
    {
        public RenderForm(string text)
        {
            Text = text;
        }
    }

    public static class MessagePump
    {
        /// <summary>
        /// Shows the form and, while it is open, handles its messages and runs one pass of the loop.
        /// </summary>
        public static void Run(Form form, MainLoop loop)
        {
            form.Show();
            while (form.Created)
            {
                Application.DoEvents();
                if (form.Created)
                    loop();
            }
        }
    }
}
